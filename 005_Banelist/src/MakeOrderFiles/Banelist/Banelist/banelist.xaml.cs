/*
 * Keeps an ordered list of names in BaneListBox and turns it into numbered markup text for the
 * host. Names enter through the add button or the Enter key and are proper-cased. Duplicates are
 * rejected. The list is written to SavedLists\last_banelist.xml after each add attempt and after
 * each successful generate. It can be restored from that file after a Yes/No confirmation.
 * Generating raises the interface's GenerateScript event with the markup, so a handler must be
 * attached before the generate button is used.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Xml.Serialization;

namespace listmaker.aoc.usercontrols
{
    /// <summary>
    /// Interaction logic for banelist.xaml
    /// </summary>
    public partial class Banelist : UserControl, IAoCListMakerControl
    {

        /// <summary>
        /// log4net library
        /// </summary>
        private readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);


        /// <summary>
        /// Size and caption are handed to the host only through the explicit IAoCListMakerControl
        /// properties below.
        /// </summary>
        private double windowheight = 474;
        private double windowwidth = 600;
        private string displayedname = "Visitrix Bane";

        #region Public Properties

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

        #endregion

        public Banelist()
        {
            // A failure in InitializeComponent is logged, not rethrown, so the control is still
            // constructed even if its XAML parts failed to load.
            try
            {
                this.InitializeComponent();
            }
            catch (Exception ex)
            {
                log.Fatal("Exception Occured at Constructor", ex);
            }
        }

        public EventHandler<GenerateScriptEvent> GenerateScript;
        /// <summary>
        /// The interface event's add and remove accessors route subscribers into the private
        /// generatescript delegate, which is the one CreateBaneList invokes.
        /// </summary>
        event EventHandler<GenerateScriptEvent> IAoCListMakerControl.GenerateScript
        {
            add
            {
                generatescript += value;
            }
            remove
            {
                generatescript -= value;
            }
        }
        private EventHandler<GenerateScriptEvent> generatescript;

        /// <summary>
        ///  Adds Text in a Player Name Textbox to the BaneList
        /// </summary>
        private void AddBane_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only an exactly empty string is rejected here; any other text goes through
                // ProperCase before the duplicate check.
                if (BanerTextBox.Text == "")
                {
                    System.Windows.Forms.MessageBox.Show("Nothing was Entered \nPlease enter the name of a Baner");

                }
                else
                {
                    string Name = ProperCase(BanerTextBox.Text);
                    ItemCollection BaneList = BaneListBox.GetItems;
                    // The duplicate check runs on the proper-cased form, so "jOHN doe" and "John
                    // Doe" both become "John Doe" and count as the same name.
                    if (!BaneList.Contains(Name))
                    {
                        BaneList.Add(Name);
                    }
                    else
                    {
                        // The position shown is one-based: a name stored at index 2 is reported as
                        // position 3.
                        System.Windows.Forms.MessageBox.Show("Player Name already entered as position: " + System.Convert.ToString((BaneList.IndexOf(Name)) + 1));
                    }
                }
                // The textbox is cleared and the list saved on every path, including the empty and
                // duplicate cases.
                BanerTextBox.Text = "";
                SerializeItems();
            }
            catch (Exception ex)
            {
                log.Fatal("Exception Occured at AddBane_Click", ex);
            }
        }

        private void LoadLastBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The relative path resolves against the process working directory, the same
                // location SerializeItems writes to.
                if (File.Exists("SavedLists\\last_banelist.xml"))
                {
                    StringBuilder msg = new StringBuilder();
                    msg.AppendLine("Are you sure you want to Load the Last Bane List.");
                    msg.AppendLine();
                    msg.AppendLine();
                    msg.AppendLine("This will overwrite your current banelist.");

                    System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(msg.ToString(), "Warning", System.Windows.Forms.MessageBoxButtons.YesNo);

                    if (result == System.Windows.Forms.DialogResult.Yes)
                    {

                        ItemCollection PlayerColl = BaneListBox.GetItems;
                        // FileMode.Open throws if the file disappears after the Exists check; the
                        // outer catch logs that case.
                        using (FileStream stream = new FileStream("SavedLists\\last_banelist.xml", FileMode.Open))
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(List<string>));

                            List<string> last;
                            try
                            {
                                last = (List<string>)serializer.Deserialize(stream);
                                // The current list is cleared only after Deserialize succeeds, so
                                // a corrupt file leaves the displayed list untouched. A loaded
                                // list is not re-saved here.
                                PlayerColl.Clear();
                                foreach (string item in last)
                                {
                                    PlayerColl.Add(item);
                                }
                            }
                            catch (Exception ex)
                            {
                                string err_msg = "An Error has occured with the Last BaneList file, This file may be corrupt.";
                                log.Fatal(err_msg, ex);
                                System.Windows.Forms.MessageBox.Show(err_msg);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Fatal("Exception Occured at LoadLastBtn_Click", ex);
            }


        }

        /// <summary>
        /// Builds the formatted bane list text and passes it on through the generate script event.
        /// </summary>
        private void CreateBaneList(object sender, RoutedEventArgs e)
        {

            try
            {
                StringBuilder output = new StringBuilder();
                string error_text = "";
                StringBuilder error_message = new StringBuilder();

                ItemCollection BaneColl = BaneListBox.GetItems;

                // An empty list shows a message and returns before any event is raised or anything
                // is saved.
                if (BaneColl.Count == 0)
                {
                    error_text = "Error Generating Bane List";
                    error_message.AppendLine("There were not any Baners Present in the Bane List");
                    error_message.AppendLine("Please add Baners before generating the list.");
                    System.Windows.Forms.MessageBox.Show(error_message.ToString(), error_text, System.Windows.Forms.MessageBoxButtons.OK);
                    return;
                }
                else
                {

                    // $color1 and $color2 are left in the text as placeholders for whoever handles
                    // the event.
                    output.Append("<font color='$color1'  face='HYBORIANLARGE'>Bane List</font><br><br>");
                    output.Append("<font face='LARGE_BOLD' color='$color2'>");
                    // Entries are numbered from one. For items Ann and Bob the loop appends "#1
                    // Ann<br>#2 Bob<br>".
                    for (int i = 0; i < BaneListBox.GetItems.Count; i++)
                    {
                        output.Append("#" + System.Convert.ToString(i + 1) + " ");
                        output.Append(System.Convert.ToString(BaneListBox.GetItems.GetItemAt(i)) + "<br>");
                    }
                    output.Append("</font>");

                    // Invoke needs at least one subscriber. If it throws, the catch below logs it,
                    // and the SerializeItems call after it is skipped.
                    generatescript.Invoke(sender, new GenerateScriptEvent("BaneList", "Bane List", output.ToString()));
                    SerializeItems();
                }
            }
            catch (Exception ex)
            {
                log.Fatal("Exception Occured at CreateBaneList", ex);
            }
        }

        private void OnEnterPress(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter and Return are tested separately, although WPF gives both the same key
                // value. Null sender and args are passed because AddBane_Click reads neither.
                if (e.Key == Key.Enter || e.Key == Key.Return)
                {
                    AddBane_Click(null, null);
                }
            }
            catch (Exception ex)
            {
                log.Fatal("Exception Occured at OnEnterPress", ex);
            }
        }

        /// <summary>
        ///  Serializes the List Box Items and Saves it to a File.
        /// </summary>
        private void SerializeItems()
        {
            try
            {
                ItemCollection PlayerColl = BaneListBox.GetItems;
                List<string> last = new List<string>();
                // Each item is cast to string, matching the List<string> type that
                // LoadLastBtn_Click deserializes.
                for (int i = 0; i <= PlayerColl.Count - 1; i++)
                {
                    last.Add((string)PlayerColl[i]);
                }

                if (!Directory.Exists("SavedLists"))
                {
                    log.Warn("Creating SavedLists Directory");
                    Directory.CreateDirectory("SavedLists");
                }

                // FileMode.Create replaces any earlier file, so the file always holds only the
                // latest list.
                using (FileStream stream = new FileStream("SavedLists\\last_banelist.xml", FileMode.Create))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<string>));
                    serializer.Serialize(stream, last);
                }
            }
            catch (Exception ex)
            {
                log.Fatal("Exception Occured at SerializeItems", ex);
            }
        }

        /// <summary>
        /// Uppercases a letter only when it starts a word, meaning it is the first character or
        /// follows whitespace. Every other character is lowercased. Example: "jOHN  mcDOE" becomes
        /// "John  Mcdoe". Whitespace runs are copied unchanged. A leading non-letter still ends the
        /// word start, so "1abc" stays "1abc".
        /// </summary>
        public string ProperCase(string Input)
        {
            try
            {
                StringBuilder NewInput = new StringBuilder();
                bool NewWord = true;
                foreach (char c in Input)
                {
                    char d = c;
                    if (Char.IsWhiteSpace(d))
                        NewWord = true;
                    else
                    {
                        if (Char.IsLetter(d) && (NewWord != false))
                            d = Char.ToUpper(d);
                        else
                            d = Char.ToLower(d);
                        NewWord = false;
                    }
                    NewInput.Append(d);
                }
                return NewInput.ToString();
            }
            catch (Exception e)
            {
                log.Fatal("Exception Occured at ProperCase", e);
                // On failure the original input is returned unchanged, so callers always receive a
                // string.
                return Input;
            }
        }

    }
}
