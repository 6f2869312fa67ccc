/*
 * A user control gathers six player names (four kill-order/tank roles and two bowls), checks that
 * none is empty, and builds a font-tagged script that it hands to whoever subscribed through the
 * IAoCListMakerControl event. After the event is raised, CreateList saves the raw names to
 * SavedLists\leviathan.xml with XmlSerializer as a six-item List<string>. LoadLastBtn_Click reads
 * the same list back by position, so the save order and the load indices must stay in step.
 * ProperCase normalises capitalisation both when names are loaded and when they are written into
 * the script.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;
using log4net;
using System.Reflection;

namespace listmaker.aoc.usercontrols
{
    
    public partial class Leviathan : System.Windows.Controls.UserControl, IAoCListMakerControl
    {
        /// <summary>
        /// The logger is named after the declaring type, Leviathan, so every entry from this
        /// control shares one logger name.
        /// </summary>
        private readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public EventHandler<GenerateScriptEvent> GenerateScript;
        private EventHandler<GenerateScriptEvent> generatescript;

        private double windowheight = 474;
        private double windowwidth = 600;
        private string displayedname = "Leviathan";

        public Leviathan()
        {
            try
            {
                // If InitializeComponent throws, the failure is only logged and the control is
                // still constructed, so its named text boxes may not be set.
                InitializeComponent();
            }
            catch (Exception e)
            {
                log.Fatal("Exception Occured at Constructor", e);
            }
        }

        #region INTERFACE CODE
        string IAoCListMakerControl.DisplayedName { get { return displayedname; } }
        double IAoCListMakerControl.WindowHeight { get { return windowheight; } }
        double IAoCListMakerControl.WindowWidth { get { return windowwidth; } }
        /// <summary>
        /// The interface event is wired to the private generatescript delegate, and that delegate
        /// is the one CreateList invokes.
        /// </summary>
        event EventHandler<GenerateScriptEvent> IAoCListMakerControl.GenerateScript
        {
            add { generatescript += value; }
            remove { generatescript -= value; }
        }
        #endregion

        #region "LOAD SAVED"

        //LOAD LAST SEURAH CORNERS
        private void LoadLastBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The relative path resolves against the process's current directory, not the
                // executable's location.
                if (File.Exists("SavedLists\\leviathan.xml"))
                {
                    StringBuilder LoadLastSB = new StringBuilder();
                    LoadLastSB.AppendLine("Are you sure you want to Load the Last Seruah Corners?");
                    LoadLastSB.AppendLine();
                    LoadLastSB.AppendLine();
                    LoadLastSB.AppendLine("This will overwrite your current list.");

                    System.Windows.Forms.DialogResult LoadLastDR = System.Windows.Forms.MessageBox.Show(LoadLastSB.ToString(), "Warning", System.Windows.Forms.MessageBoxButtons.YesNo);
                    if (LoadLastDR == System.Windows.Forms.DialogResult.Yes)
                    {
                        // A FileStream error here, such as a locked file, falls through to the
                        // outer catch and is only logged; no message box is shown.
                        using (FileStream fs = new FileStream("SavedLists\\leviathan.xml", FileMode.Open))
                        {
                            XmlSerializer xs = new XmlSerializer(typeof(List<string>));

                            try
                            {
                                // The list is read by position, in the order SerializeItems writes
                                // it. A file with fewer than six entries throws at the first
                                // missing index and lands in the inner catch, but the boxes filled
                                // before that index keep their new values.
                                List<string> ls = (List<string>)xs.Deserialize(fs);

                                AgitatorTextBox.Text = ProperCase(ls[0]);
                                ProctorTextBox.Text = ProperCase(ls[1]);
                                GuardTextBox.Text = ProperCase(ls[2]);
                                AgentTextBox.Text = ProperCase(ls[3]);
                                LeftBowlTextBox.Text = ProperCase(ls[4]);
                                RightBowlTextBox.Text = ProperCase(ls[5]);
                            }
                            catch
                            {
                                System.Windows.Forms.MessageBox.Show("An Error has occured with the Last Seruah Corners file, This file may be corrupt.");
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
        #endregion

        #region "GENERATE LIST"
        private void CreateList(object sender, RoutedEventArgs e)
        {
            try
            {
                StringBuilder sb_Script = new StringBuilder();
                StringBuilder sb_Error = new StringBuilder();

                string errorTitle = "";
                List<string> invalidItems = new List<string>();

                // Only an exact empty string counts as missing, so a box holding just spaces
                // passes. Every empty field is collected first so the user sees all of them in one
                // message.
                if (AgitatorTextBox.Text == "") invalidItems.Add("Agitator");
                if (ProctorTextBox.Text == "") invalidItems.Add("Proctor");
                if (GuardTextBox.Text == "") invalidItems.Add("Guard");
                if (AgentTextBox.Text == "") invalidItems.Add("Agent");
                if (LeftBowlTextBox.Text == "") invalidItems.Add("Left Bowl");
                if (RightBowlTextBox.Text == "") invalidItems.Add("Right Bowl");

                if (invalidItems.Count > 0)
                {
                    errorTitle = "Error Generating Leviathan List";

                    sb_Error.AppendLine("There were not any players present in the following fields");
                    foreach (string s in invalidItems) sb_Error.AppendLine("     " + s);
                    sb_Error.AppendLine("Please add players before generating the list.");

                    System.Windows.Forms.MessageBox.Show(sb_Error.ToString(), errorTitle, MessageBoxButtons.OK);
                }
                else
                {

                    // The $color1 to $color3 placeholders are written into the script unchanged
                    // for the subscriber to handle.
                    sb_Script.Append("<font color='$color1' face='HYBORIANLARGE'>Leviathan</font><br><br>");
                    sb_Script.Append("<font face='LARGE_BOLD' color='$color2'>");
                    sb_Script.Append("<font color='$color3' face='HYBORIANSMALL'>Kill Order and Tank Assigment</font><br>");
                    sb_Script.Append("Agitator: " + ProperCase(AgitatorTextBox.Text) + "<br>");
                    sb_Script.Append("Proctor: " + ProperCase(ProctorTextBox.Text) + "<br>");
                    sb_Script.Append("Guard: " + ProperCase(GuardTextBox.Text) + "<br>");
                    sb_Script.Append("Agent: " + ProperCase(AgentTextBox.Text) + "<br>");
                    sb_Script.Append("<br><br><font color='$color3' face='HYBORIANSMALL'>Bowl Assignment</font><br>");
                    sb_Script.Append("Left Bowl: " + ProperCase(LeftBowlTextBox.Text) + "<br>");
                    sb_Script.Append("Right Bowl: " + ProperCase(RightBowlTextBox.Text) + "<br>");
                    sb_Script.Append("</font>");


                    // If nothing has subscribed, the delegate is null and this call throws into
                    // the catch below, so SerializeItems is reached only after the event has been
                    // raised.
                    generatescript(sender, new GenerateScriptEvent("leviathan", "Leviathan Tanking Order and Bowl Assignments", sb_Script.ToString()));
                    SerializeItems();
                }
            }
            catch (Exception ex)
            {
                log.Fatal("Exception Occured at CreateList", ex);
            }
        }
        #endregion

        #region "UTILITY METHODS"
        private void SerializeItems()
        {
            try
            {
                // Names are stored as typed, not proper-cased. The load step applies ProperCase
                // when it reads them back. The order here defines indices 0 to 5 for
                // LoadLastBtn_Click.
                List<string> LevSave = new List<string>();
                LevSave.Add(AgitatorTextBox.Text);
                LevSave.Add(ProctorTextBox.Text);
                LevSave.Add(GuardTextBox.Text);
                LevSave.Add(AgentTextBox.Text);
                LevSave.Add(LeftBowlTextBox.Text);
                LevSave.Add(RightBowlTextBox.Text);

                if (!Directory.Exists("SavedLists"))
                {
                    log.Warn("Creating SavedLists Directory");
                    Directory.CreateDirectory("SavedLists");
                }

                // FileMode.Create truncates any existing file, so only the latest generated list
                // is kept.
                using (FileStream fs = new FileStream("SavedLists\\leviathan.xml", FileMode.Create))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(List<string>));

                    xs.Serialize(fs, LevSave);
                }
            }
            catch (Exception ex)
            {
                log.Fatal("Exception Occured at SerializeItems", ex);
            }
        }

        /// <summary>
        /// Capitalises the first character of each whitespace-separated word when it is a letter
        /// and lowercases everything else. For example, "mAC o'neil" becomes "Mac O'neil", because
        /// the apostrophe ends the word start, and "2nd" stays "2nd". A null input throws inside
        /// the loop, is logged, and is returned unchanged.
        /// </summary>
        public string ProperCase(string Input)
        {
            try
            {
                StringBuilder outString = new StringBuilder();
                // This starts true so that the very first character is treated as a word start.
                Boolean inWord = true;

                foreach (Char inChar in Input)
                {
                    Char outChar = inChar;
                    if (Char.IsWhiteSpace(outChar))
                    {
                        inWord = true;
                    }
                    else
                    {
                        if (char.IsLetter(outChar) && inWord != false)
                        {
                            outChar = Char.ToUpper(outChar);
                        }
                        else
                        {
                            outChar = Char.ToLower(outChar);
                        }
                        // Any non-whitespace character, including a digit or punctuation mark,
                        // ends the word start, so only a letter in the first position is
                        // uppercased.
                        inWord = false;
                    }
                    outString.Append(outChar);
                }

                return outString.ToString();
            }
            catch (Exception e)
            {
                log.Fatal("Exception Occured at ProperCase", e);
                return Input;
            }
        }
        #endregion


    }
}
