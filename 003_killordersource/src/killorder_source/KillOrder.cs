/*
 * A WPF user control that keeps an ordered list of mob names, saves it to an XML file and turns it
 * into numbered markup for a script. AddMob_Click proper-cases the typed name with ProperCase and
 * appends it unless it is already listed, and the Enter key routes there too. After each add
 * attempt and each generated list, SerializeItems rewrites SavedLists\kill_order.xml from the list
 * box. LoadLastBtn_Click reads that same file back after a Yes/No confirmation. CreateList builds
 * the numbered text and hands it to subscribers of the interface's GenerateScript event; every
 * method catches and logs its own exceptions rather than letting them propagate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using log4net;
using listmaker.Controls;
using System.Windows.Input;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace listmaker.aoc.usercontrols
{
    /// <summary>
    /// Interaction logic for KillOrder.xaml
    /// </summary>
    public partial class KillOrder : System.Windows.Controls.UserControl, IAoCListMakerControl
    {
        public EventHandler<GenerateScriptEvent> GenerateScript;
        #region Privates
        private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// The host reads this size through IAoCListMakerControl.WindowHeight and WindowWidth.
        /// </summary>
        private double windowheight = 474;
        private double windowwidth = 600;
        private string displayedname = "Mob Kill Order";
        /// <summary>
        /// Backing delegate for the explicitly implemented interface event below. CreateList
        /// invokes this field, not the public GenerateScript field above, so handlers only take
        /// part when added through an IAoCListMakerControl reference.
        /// </summary>
        private EventHandler<GenerateScriptEvent> generatescript;
        #endregion

        #region Publics
        string IAoCListMakerControl.DisplayedName
        {
            get { return displayedname; }
        }

        double IAoCListMakerControl.WindowHeight
        {
            get { return windowheight; }
        }

        double IAoCListMakerControl.WindowWidth
        {
            get { return windowwidth; }
        }

        event EventHandler<GenerateScriptEvent> IAoCListMakerControl.GenerateScript
        {
            add { generatescript += value; }
            remove { generatescript -= value; }
        }
        #endregion
        #region Constructor
        public KillOrder()
        {
            try
            {
                this.InitializeComponent();
            }
            catch (Exception ex)
            {
                // The failure is only logged, so the control is still constructed, and named
                // elements such as MobTextBox may then be unset.
                this.log.Fatal("Exception Occured at Constructor", ex);
            }
        }
        #endregion

        #region Methods
        #region UI Events
        private void AddMob_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only an exactly empty box is rejected. Whitespace-only text passes, and
                // ProperCase keeps it as it is.
                if (MobTextBox.Text == "")
                {
                    System.Windows.Forms.MessageBox.Show("Nothing was Entered \nPlease enter the name of a Mob");
                }
                else
                {
                    string mob = ProperCase(MobTextBox.Text);
                    ItemCollection ic = this.MobListBox.GetItems;
                    // The check runs after proper-casing, so "goblin king" and "GOBLIN KING" both
                    // become "Goblin King" and count as the same entry.
                    if (ic.Contains(mob) == false)
                    {
                        ic.Add(mob);
                    }
                    else
                    {
                        // IndexOf is zero-based, so a match at index 0 is reported as position 1,
                        // the same numbering CreateList prints.
                        System.Windows.Forms.MessageBox.Show("Mob Name already entered as position: " + Convert.ToString(ic.IndexOf(mob) + 1));
                    }
                }
                // This runs on all three branches, so the box is cleared and the file rewritten
                // even when nothing was added.
                MobTextBox.Text = "";
                SerializeItems();
            }
            catch (Exception ex)
            {
                this.log.Fatal("Exception Occured at AddMob_Click", ex);
            }
        }

        private void LoadLastBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The path is relative to the current working directory. If the file is absent,
                // the button does nothing and shows no message.
                if (File.Exists(@"SavedLists\kill_order.xml") == true)
                {
                    StringBuilder confirm = new StringBuilder();
                    confirm.AppendLine("Are you sure you want to Load the Last Kill Order List.");
                    confirm.AppendLine();
                    confirm.AppendLine();
                    confirm.AppendLine("This will overwrite your current Kill Order List.");

                    DialogResult dr = System.Windows.Forms.MessageBox.Show(confirm.ToString(), "Warning", MessageBoxButtons.YesNo);
                    if (dr == DialogResult.Yes)
                    {
                        // read in serialized object
                        ItemCollection ic = this.MobListBox.GetItems;
                        using (FileStream stream = new FileStream(@"SavedLists\kill_order.xml", FileMode.Open))
                        {
                            var deserializer = new XmlSerializer(typeof(List<string>));

                            try
                            {
                                // The whole file is deserialized before Clear, so a corrupt file
                                // throws first and the current list is left untouched.
                                var itemList = (List<string>)deserializer.Deserialize(stream);
                                ic.Clear();
                                foreach (string s in itemList)
                                {
                                    // The loaded list is not saved here. The file keeps these same
                                    // contents until the next add or generate.
                                    ic.Add(s);
                                }
                            }
                            catch (Exception ex)
                            {
                                string message = "An Error has occured with the Last Kill Order file, This file may be corrupt.";
                                this.log.Fatal(message, ex);
                                System.Windows.Forms.MessageBox.Show(message);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.log.Fatal("Exception Occured at LoadLastBtn_Click", ex);
            }
        }

        private void CreateList(object sender, RoutedEventArgs e)
        {
            try
            {
                // using a StringBuilder so my String doesn't keep getting destroyed upon string.Appending literals
                StringBuilder sb = new StringBuilder();
                StringBuilder errorText = new StringBuilder();

                string title = "";

                //UpDownListBox doesn't have a .Count so I have to use this.
                ItemCollection ic = this.MobListBox.GetItems;

                if (ic.Count == 0)
                {
                    title = "Error Generating Kill Order List";
                    errorText.AppendLine("There were not any mobs Present in the list");
                    errorText.AppendLine("Please add mobs before generating the list.");
                    System.Windows.Forms.MessageBox.Show(errorText.ToString(), title, System.Windows.Forms.MessageBoxButtons.OK);
                }
                else
                {
                    // Pass Numbers and Mobs to register mob position/order
                    sb.Append("<font color='$color1'  face='HYBORIANLARGE'>Mob Kill Order</font><br><br>");
                    // $color1 and $color2 are left as literal placeholders for the event's
                    // consumer. For items "Goblin" and "Orc" the loop below adds "#1 Goblin<br>#2
                    // Orc<br>".
                    sb.Append("<font face='LARGE_BOLD' color='$color2'>");
                    for (int i = 0; i < ic.Count; i++)
                    {
                        sb.Append("#" + Convert.ToString(i + 1) + " ");
                        sb.Append(Convert.ToString(ic.GetItemAt(i)) + "<br>");
                    }
                    sb.Append("</font>");
                    // The list is saved only after the event has been raised. If the Invoke
                    // throws, the catch below skips the save.
                    generatescript.Invoke(sender, new GenerateScriptEvent("KillOrder", "Mob Kill Order", sb.ToString()));
                    this.SerializeItems();
                }
            }
            catch (Exception ex)
            {
                this.log.Fatal("Exception Occured at CreateList", ex);
            }
        }

        private void OnEnterPress(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter || e.Key == Key.Return)
                {
                    // Passing nulls works because AddMob_Click never reads its sender or event
                    // arguments.
                    this.AddMob_Click(null, null);
                }
            }
            catch (Exception ex)
            {
                this.log.Fatal("Exception Occured at OnEnterPress", ex);
            }
        }

        #endregion

        /// <summary>
        /// Serializes an List of Strings to save the List since this list display items by their position and not their names
        /// this data would be lost upon restarting the application since there is no live refresh of my list of names.
        /// </summary>
        private void SerializeItems()
        {
            try
            {
                ItemCollection ic = this.MobListBox.GetItems;
                List<string> itemList = new List<string>();

                // A non-string item makes the cast throw. The catch below then logs it, and the
                // previous file is kept because the stream has not been opened yet.
                for (int i = 0; i <= ic.Count - 1; i++)
                {
                    itemList.Add((string)ic[i]);
                }

                // first, check for the existence of the directory before we try a write to a folder that may not exist.
                if (Directory.Exists(@"SavedLists") == false)
                {
                    this.log.Warn("Creating SavedLists Directory");
                    Directory.CreateDirectory(@"SavedLists");
                }

                // write out serialized object
                using (FileStream stream = new FileStream(@"SavedLists\kill_order.xml", FileMode.Create))
                {
                    // FileMode.Create on the stream truncates an existing file, so the file holds
                    // only the current list in its current order.
                    var serializer = new XmlSerializer(typeof(List<string>));
                    serializer.Serialize(stream, itemList);
                }
            }
            catch (Exception ex)
            {
                this.log.Fatal("Exception Occured at SerializeItems", ex);
            }
        }

        /// <summary>
        /// Capitalizes the first letter of each word
        /// </summary>
        /// <param name="Input">The input String you want to change</param>
        /// <returns>Returns the String with Capitialized Character instead of lower case character at the start of each word</returns>
        public string ProperCase(string Input)
        {
            try
            {
                StringBuilder output = new StringBuilder();
                bool newWord = true;

                // A character is capitalised only if it is a letter and follows whitespace or
                // starts the input. Every other non-whitespace character is lowered. For example,
                // "hELLO  world" gives "Hello  World", "o'NEIL" gives "O'neil", and "3RD" gives
                // "3rd", because the digit clears newWord. Empty input returns an empty string.
                foreach (char c in Input)
                {
                    char j = c;
                    if (Char.IsWhiteSpace(j))
                        newWord = true;
                    else
                    {
                        if (Char.IsLetter(j) && newWord == true)
                            j = Char.ToUpper(j);
                        else
                            j = Char.ToLower(j);
                        newWord = false;
                    }
                    output.Append(j);
                }
                return output.ToString();
            }
            catch (Exception ex)
            {
                this.log.Fatal("Exception Occured at ProperCase", ex);
                // On failure the caller gets the input back unchanged, not an exception.
                return Input;
            }
        }

        #endregion
    }
}
