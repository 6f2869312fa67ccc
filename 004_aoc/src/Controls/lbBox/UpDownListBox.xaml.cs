/*
 * Hosts a list box of strings beside a column of up, down and remove buttons that reorder or
 * delete the selected entry, and sizes its parts from its own size. Each resize is clamped to a 95
 * by 165 minimum and then pushed through ControlHeight and ControlWidth, which split the height
 * among four button rows and pick one of three button sizes. Adding, moving and removing items
 * raise ListBoxUpdate, while Clear raises ListBoxCleared, so an owner can react to changes in the
 * list.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace listmaker.Controls
{
    /// <summary>
    /// Signature for ListBoxUpdate, which is raised after Add and after every up, down or remove
    /// click, including clicks that leave the list unchanged.
    /// </summary>
    public delegate void ListBoxUpdateHandler(object sender, System.EventArgs e);
    public delegate void ListBoxClearedHandler(object sender, System.EventArgs e);

    /// <summary>
    /// Interaction logic for UpDownListBox.xaml
    /// </summary>
    public partial class UpDownListBox : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Subscribers receive this control as sender; Clear raises ListBoxCleared instead of this
        /// event.
        /// </summary>
        public event ListBoxUpdateHandler ListBoxUpdate;
        public event ListBoxClearedHandler ListBoxCleared;

        public UpDownListBox()
        {
            InitializeComponent();
            // Hooked after InitializeComponent so the named parts exist by the time ResizeEvent
            // runs.
            this.SizeChanged += new SizeChangedEventHandler(ResizeEvent);
        }

        public double ControlWidth
        {
            get { return GridContainer.Width; }
            // The list takes the width left after the button column, and the background rectangle
            // extends 24 past it; with a 200 wide control and a 40 wide column the list gets 160
            // and the background 184.
            set {
                GridContainer.Width = value;
                BackgroundRectangle.Width = value - ButtonColumnWidth  + 24;
                ContentList.Width = value - ButtonColumnWidth  ;

            }
        }

        public double ControlHeight
        {
            get { return GridContainer.Height; }
            set {
                // Splits the height evenly over the four button rows, and that quarter picks the
                // button size: 160 gives 40 and 39 pixel buttons, 130 gives 32.5 and 30 pixel
                // buttons, and the 95 minimum gives 23.75 and 20 pixel buttons.
                double buttonHeight = value / 4;
                GridContainer.Height = value;
                BackgroundRectangle.Height = value + 24;
                BlankButtonRow.MinHeight = buttonHeight;
                UpButtonRow.MinHeight = buttonHeight;
                DownButtonRow.MinHeight = buttonHeight;
                RemoveButtonRow.MinHeight = buttonHeight;
                ContentList.Height = value;                                                             
                if (buttonHeight > 36)
                {
                    SetRemoveButtonLarge();
                    SetUpButtonLarge();
                    SetDownButtonLarge();
                }
                else if (buttonHeight <= 36 && buttonHeight > 30) 
                {
                    SetRemoveButtonMedium();
                    SetUpButtonMedium();
                    SetDownButtonMedium();
                }
                else 
                {
                    SetRemoveButtonSmall();
                    SetUpButtonSmall();
                    SetDownButtonSmall();
                }
            }
        }

        public double ButtonColumnWidth
        {
            // Reads the declared GridLength value of the second column, which is a pixel width
            // only when that column is sized in pixels.
            get { return GridContainer.ColumnDefinitions[1].Width.Value; }
        }

        /// <summary>
        /// Sets the remove button to 20 by 20 only when neither its height nor its width is already
        /// 20; the eight setters below follow the same test with 39 or 30 and the other two
        /// buttons.
        /// </summary>
        private void SetRemoveButtonSmall()
        {
            if ((RemoveItem.Height != 20) && (RemoveItem.Width != 20))
            {
                RemoveItem.Height = 20;
                RemoveItem.Width = 20;                
            }
        }
        private void SetRemoveButtonLarge()
        {
            if ((RemoveItem.Height != 39) && (RemoveItem.Width != 39))
            {
                RemoveItem.Height = 39;
                RemoveItem.Width = 39;                
            }
        }
        private void SetRemoveButtonMedium()
        {
            if ((RemoveItem.Height != 30) && (RemoveItem.Width != 30))
            {
                RemoveItem.Height = 30;
                RemoveItem.Width = 30;                
            }
        }
        private void SetUpButtonSmall()
        {
            if ((MoveRowUp.Height != 20) && (MoveRowUp.Width != 20))
            {
                MoveRowUp.Height = 20;
                MoveRowUp.Width = 20;
            }
        }
        private void SetUpButtonLarge()
        {
            if ((MoveRowUp.Height != 39) && (MoveRowUp.Width != 39))
            {
                MoveRowUp.Height = 39;
                MoveRowUp.Width = 39;
            }
        }
        private void SetUpButtonMedium()
        {
            if ((MoveRowUp.Height != 30) && (MoveRowUp.Width != 30))
            {
                MoveRowUp.Height = 30;
                MoveRowUp.Width = 30;
            }
        }
        private void SetDownButtonSmall()
        {
            if ((MoveRowDown.Height != 20) && (MoveRowDown.Width != 20))
            {
                MoveRowDown.Height = 20;
                MoveRowDown.Width = 20;
            }
        }
        private void SetDownButtonLarge()
        {
            if ((MoveRowDown.Height != 39) && (MoveRowDown.Width != 39))
            {
                MoveRowDown.Height = 39;
                MoveRowDown.Width = 39;
            }
        }
        private void SetDownButtonMedium()
        {
            if ((MoveRowDown.Height != 30) && (MoveRowDown.Width != 30))
            {
                MoveRowDown.Height = 30;
                MoveRowDown.Width = 30;
            }
        }        

        void ResizeEvent(object sender, EventArgs e)
        {
            // Clamps the control to at least 95 high and 165 wide; assigning Height or Width here
            // can trigger another size change.
            if (this.Height < 95)
            { 
                this.Height = 95; 
            }
            if (this.Width < 165) 
            { 
                this.Width = 165; 
            }
            // Uses the laid-out ActualHeight and ActualWidth, so the inner parts follow the
            // rendered size rather than a requested one.
            ControlHeight = this.ActualHeight;
            ControlWidth = this.ActualWidth;
        }

        /// <summary>
        /// Appends at the end of the list; items added through GetItems instead raise no event.
        /// </summary>
        public void Add(string data)
        {
            ContentList.Items.Add(data);
            OnListBoxUpdate(new EventArgs());
        }
        public void Clear()
        {
            ContentList.Items.Clear();
            OnListBoxClear(new EventArgs());
        }

        /// <summary>
        /// Returns the list's live collection, so edits made through it change the list directly
        /// without raising either event.
        /// </summary>
        public ItemCollection GetItems
        {
            get { return ContentList.Items; }
        }

        private void MoveRowUp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // With no selection _item is null, and with the first row selected the index is 0, so
            // both cases leave the list alone; otherwise the item is removed and reinserted one
            // place higher and reselected, e.g. index 3 becomes 2.
            int currentRowIndex = ContentList.SelectedIndex;
            object _item = ContentList.SelectedItem;
            if ((ContentList.SelectedIndex != 0) && (_item != null))
            {
                ContentList.Items.RemoveAt(currentRowIndex);
                ContentList.Items.Insert(currentRowIndex - 1, _item);
                ContentList.SelectedItem = _item;
            }
            OnListBoxUpdate(e);
        }

        private void MoveItemDown_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            int currentRowIndex = ContentList.SelectedIndex;
            object _item = ContentList.SelectedItem;
            // Mirrors the up move: the last row or no selection leaves the list alone, otherwise
            // the item moves from index i to i + 1 and stays selected.
            if ((ContentList.SelectedIndex != (ContentList.Items.Count - 1)) && (_item != null))
            {
                ContentList.Items.RemoveAt(currentRowIndex);
                ContentList.Items.Insert(currentRowIndex + 1, _item);
                ContentList.SelectedItem = _item;
            }
            OnListBoxUpdate(e);
        }

        private void RemoveItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            int CurrentRowIndex = ContentList.SelectedIndex;
            // Removes only when the list is non-empty and a row is selected.
            if ((ContentList.Items.Count != 0) & (CurrentRowIndex >= 0))
            {
                ContentList.Items.RemoveAt(CurrentRowIndex);
            }
            // Keeps a selection near the removed row: with three items and index 2 removed the
            // count drops to 2 and index 1 is selected, removing index 0 keeps index 0 selected,
            // and with no selection (-1) neither branch runs.
            if (CurrentRowIndex == ContentList.Items.Count)
            {
                CurrentRowIndex -= 1;
                ContentList.SelectedIndex = CurrentRowIndex;
            }
            else if (CurrentRowIndex >= 0)
            {
                ContentList.SelectedIndex = CurrentRowIndex;
            }            
            OnListBoxUpdate(e);  
            
        }

        /// <summary>
        /// Raises ListBoxUpdate with this control as sender; the null check skips the call when
        /// nothing is subscribed.
        /// </summary>
        protected virtual void OnListBoxUpdate(EventArgs e)
        {
            if (ListBoxUpdate != null) ListBoxUpdate(this, e);
        }

        protected virtual void OnListBoxClear(EventArgs e)
        {
            if (ListBoxCleared != null) ListBoxCleared(this, e);
        }
    }
}
