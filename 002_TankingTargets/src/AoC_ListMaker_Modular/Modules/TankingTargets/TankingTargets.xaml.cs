using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using listmaker;
using listmaker.Controls;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using log4net;

namespace listmaker.aoc.usercontrols
{
    /// <summary>
    /// Allows the user to enter a list of tanks, and produces a list that allows the user to target the tank,
    /// As well as the user's DPS and Information.
    /// </summary>
    public partial class TankingTargets : System.Windows.Controls.UserControl, IAoCListMakerControl
    {
        private readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private double windowheight = 474.0;
        private double windowwidth = 600.0;
        private string displayedname = "Tanking Targets";

        #region Properties
        /// <summary>
        /// Returns the Height that the MainWindow should be, To display this control
        /// </summary>
        double IAoCListMakerControl.WindowHeight
        {
            get
            {
                return windowheight;
            }
        }

        /// <summary>
        /// Returns the Width that the MainWindow should be, To display this control
        /// </summary>
        double IAoCListMakerControl.WindowWidth
        {
            get
            {
                return windowwidth;
            }
        }

        /// <summary>
        /// Returns the displayed name, That should be inserted into the TabItem Label
        /// </summary>
        string IAoCListMakerControl.DisplayedName
        {
            get
            {
                return displayedname;
            }
        }

        /// <summary>
        /// Public handler for the GenerateScript callback.
        /// </summary>
        public EventHandler<GenerateScriptEvent> GenerateScript;
        #endregion

        /// <summary>
        /// Used to Implement the IAoCListMakerControl event.
        /// </summary>
        private EventHandler<GenerateScriptEvent> generatescript;

        /// <summary>
        /// Allows us to modify the values of the IAoCListMakerControl.GenerateScript event from within.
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

        /// <summary>
        /// This constructor wraps the InitializeComponent call with a generic log4net Logging event.
        /// </summary>
        public TankingTargets()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                log.Fatal("Exception Occured at Constructor", ex);
            }
        }

        /// <summary>
        /// Function to Add the text entered into the Tank textbox into the TankListBox
        /// </summary>
        private void AddTank_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (TankTextBox.Text == "")
                {
                    System.Windows.Forms.MessageBox.Show("Nothing was Entered \nPlease enter the name of a Tank");
                }
                else
                {
                    string name = ProperCase(TankTextBox.Text);
                    //Get list of items in the uibox
                    ItemCollection tanklist = TargetListBox.GetItems;

                    //if there are no duplicates add to list
                    if (!tanklist.Contains(name))
                    {
                        tanklist.Add(name); //Add name of tank to listbox
                    }
                    //Player has already been entered
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("Player Name already entered as position: " + (Convert.ToString(tanklist.IndexOf(name) + 1)));
                    }
                }

                TankTextBox.Text = "";
                SerializeItems();
            }
            catch (Exception ex)
            {
                log.Fatal("Exception Occured at AddTank_Click", ex);
            }
        }

        /// <summary>
        /// Function To Load the Last list saved
        /// </summary>
        private void LoadLastBtn_Click(object sender, RoutedEventArgs e)
        {
            // Check if File Exists, if not do nothing.
            if (System.IO.File.Exists("SavedLists\\tanking_targets.xml"))
            {
                //Window to make sure the user means it
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("Are you sure you want to Load the Last Tanking Targets List.");
                sb.AppendLine();
                sb.AppendLine();
                sb.AppendLine("This will overwrite your current Tanking Targets List.");
                var result = System.Windows.Forms.MessageBox.Show(sb.ToString(), "Warning", MessageBoxButtons.YesNo);

                if (result == System.Windows.Forms.DialogResult.Yes)
                {//Fill the List Box with the items in the file
                    ItemCollection tanklist = TargetListBox.GetItems;

                    using (FileStream fs = new FileStream("SavedLists\\tanking_targets.xml", FileMode.Open))
                    {
                        //Deserialize saved list
                        XmlSerializer serializer = new XmlSerializer(typeof(List<String>));
                        List<String> deserializedList;
                        try
                        {
                            deserializedList = (List<String>)serializer.Deserialize(fs);
                            tanklist.Clear();
                            foreach (string item in deserializedList)
                            {
                                tanklist.Add(item);
                            }
                        }
                        catch (Exception ex)
                        {
                            string message = "An Error has occured with the Last Tanking Targets file, This file may be corrupt.";
                            log.Fatal(message, ex);
                            System.Windows.Forms.MessageBox.Show(message);
                        }
                    }
                }
            }//File not found do nothing.
        }

        /// <summary>
        /// Function to Create the List
        /// </summary>
        private void CreateList(object sender, RoutedEventArgs e)
        {
            try
            {
                // String Builder to create the string that is then inserted into the richtextbox
                StringBuilder sb = new StringBuilder();
                // String Builder that holds the list information.
                StringBuilder tanklist = new StringBuilder();
                //Error Message
                string errorMessage = "";
                StringBuilder errormessageSb = new StringBuilder();

                //Get items of Tank List Box
                ItemCollection tanklistbox = TargetListBox.GetItems;

                //Check to make sure there is a Tank List to work with
                if (tanklistbox.Count == 0)
                {
                    //Show Error Window
                    errorMessage = "Error Generating Tanking Targets List";
                    errormessageSb.AppendLine("There were not any Tanks Present in the list");
                    errormessageSb.AppendLine("Please add Tanks before generating the list.");
                    System.Windows.Forms.MessageBox.Show(errormessageSb.ToString(), errorMessage, MessageBoxButtons.OK);
                }
                else
                {
                    sb.Append("<font color='$color1'  face='HYBORIANLARGE'>Tanking Targets</font><br><br>");
                    sb.Append("<font face='LARGE_BOLD' color='$color2'>");

                    ///Create Tanking Targets Script
                    for (int i = 0; i < tanklistbox.Count; i++)
                    {//Fill String Builder with order in TxtBox
                        sb.Append("<a href='chatcmd:///Target " + Convert.ToString(tanklistbox.GetItemAt(i)) + "'>Target </a> ");
                        sb.Append(Convert.ToString(tanklistbox.GetItemAt(i)) + "<br>");
                    }
                    sb.Append("</font>");


                    //Fire the GenerateScript Event, that gets the data to the Main Window.
                    generatescript(sender, new GenerateScriptEvent("TankingTargets", "Tanking Targets", sb.ToString()));

                    // Save list to a file
                    SerializeItems();
                }
            }
            catch (Exception ex)
            {
                log.Fatal("Exception Occured at CreateList", ex);
            }
        }

        /// <summary>
        /// Inserts the entered name into the list on hitting return after keying in the name
        /// </summary>
        private void OnEnterPress(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                //Make sure the user hit Enter/Return
                if (e.Key == Key.Enter || e.Key == Key.Return)
                {
                    AddTank_Click(null, null);
                }
            }
            catch (Exception ex)
            {
                log.Fatal("Exception Occured at OnEnterPress", ex);
            }
        }

        /// <summary>
        /// Serializes current ListBox entries into a file for
        /// populating on the next run.
        /// </summary>
        private void SerializeItems()
        {
            try
            {
                ItemCollection tanklist = TargetListBox.GetItems;
                //Copy items into a string for serializing
                List<String> serializeList = new List<String>();
                for (int i = 0; i <= tanklist.Count - 1; i++)
                {
                    serializeList.Add((string)tanklist[i]);
                }

                //Create Directory if not exists
                if (!System.IO.Directory.Exists("SavedLists"))
                {
                    log.Warn("Creating SavedLists Directory");
                    System.IO.Directory.CreateDirectory("SavedLists");
                }

                //Serialize string to file
                using (FileStream fs = new FileStream("SavedLists\\tanking_targets.xml", FileMode.Create))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<String>));
                    serializer.Serialize(fs, serializeList);
                }
            }
            catch (Exception ex)
            {
                log.Fatal("Exception Occured at SerializeItems", ex);
            }
        }

        /// <summary>
        /// Takes in a String, and Converts it to properCase
        /// The first Letter After any Space Will Be Converted to UpperCase
        /// All other letters are made lowercase
        /// Applications include Names.
        /// </summary>
        /// <param name="Input">String to be Converted</param>
        /// <returns>Converted String</returns>
        public string ProperCase(string Input)
        {
            try
            {
                // Use StringBuilder for concatenation
                StringBuilder sb = new StringBuilder();
                bool nextupper = true;
                foreach (char s in Input)
                {
                    char cs = s;
                    //Convert to uppercase if this is the first character, or A letter follows whitespace.
                    if (Char.IsWhiteSpace(cs))
                    {
                        nextupper = true;
                    }
                    else
                    {
                        if (Char.IsLetter(cs) && nextupper != false)
                        {
                            cs = Char.ToUpper(cs);

                        }
                        else
                        {
                            cs = Char.ToLower(cs);
                        }
                        nextupper = false;
                    }
                    sb.Append(cs);
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                log.Fatal("Exception Occured at ProperCase", ex);
                return Input;
            }
        }
    }
}
