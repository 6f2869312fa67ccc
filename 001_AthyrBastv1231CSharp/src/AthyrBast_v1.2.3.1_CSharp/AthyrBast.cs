using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;

using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using log4net;

using listmaker.Controls;

namespace listmaker.aoc.usercontrols
{
    /// <summary>
    /// Interaction logic for AthyrBast.xaml
    /// </summary>
    public partial class AthyrBast : UserControl, IAoCListMakerControl
    {
        public EventHandler<GenerateScriptEvent> GenerateScript;
        
        private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Handlers added through IAoCListMakerControl.GenerateScript are stored here, and
        /// CreateList raises this field. With no handler attached, the Invoke throws, the catch
        /// logs it, and SerializeItems is skipped.
        /// </summary>
        private EventHandler<GenerateScriptEvent> generatescript;

        private double windowheight = 474;
        private double windowwidth = 600;
        private string displayedname = "Athyr-Bast";

        //IAoCListMakerControl uses these to display various names and sizes 
        //in different aoclistmaker applications
        string IAoCListMakerControl.DisplayedName { get { return displayedname; } }
        /// <summary>
        /// The host reads these through the interface to size the window that holds this control.
        /// </summary>
        double IAoCListMakerControl.WindowHeight { get { return windowheight; } }
        double IAoCListMakerControl.WindowWidth { get { return windowwidth; } }

        /// <summary>
        /// Constructor
        /// </summary>
        public AthyrBast()
        {
		        // If InitializeComponent fails, the control is left without its named elements.
		        // Later handlers will then throw into their own catch blocks.
		        try
		        {
					InitializeComponent();
		        }
		        catch (Exception ex)
		        {
						log.Fatal("Exception Occured at Constructor",ex);
		        }
        }

        event EventHandler<GenerateScriptEvent> IAoCListMakerControl.GenerateScript
        {
            add { generatescript += value; }
            remove { generatescript -= value; }
        }

        /// <summary>
        /// Add a new Tank to the Tank Order List
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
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
	            	// Names are proper-cased before the duplicate check, so "bob" and "BOB" count
	            	// as the same tank.
	            	string player = ProperCase(TankTextBox.Text);
	                ItemCollection items = TankListBox.GetItems;
	                if (!items.Contains(player))
	                {
	                    items.Add(player);
	                }
	                else
	                {
	                    // The position is shown 1-based to match the numbering in the generated
	                    // list.
	                    System.Windows.Forms.MessageBox.Show("Player Name already entered as position: " + Convert.ToString(items.IndexOf(player) + 1));
	                }
	            }
	
	            // This runs on every path, including empty and duplicate input, so the saved file
	            // always matches the list box after a click.
	            TankTextBox.Text = "";
	            SerializeItems();
        	}
	        catch (Exception ex)
	        {
					log.Fatal("Exception Occured at AddTank_Click",ex);
	        }
        }
        
        /// <summary>
        /// Load the Last Athyr-Bast List and overwrite the current Tanking Order
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoadLastBtn_Click(object sender, RoutedEventArgs e)
        {
        	try
        	{
	            // When no saved file exists, the click does nothing and asks nothing. The path is
	            // relative, so it resolves against the process's current directory.
	            if(System.IO.File.Exists("SavedLists\\athyr-bast_tanking_order.xml"))
	            {
	                //Build the Warning Message for the Overwrite
	                StringBuilder warningtext = new StringBuilder();
	                warningtext.AppendLine("Are you sure you want to Load the Last Athyr-Bast List.");
	                warningtext.AppendLine();
	                warningtext.AppendLine();
	                warningtext.AppendLine("This will overwrite your current Athyr-Bast List.");
	                System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(warningtext.ToString(),
	                	"Warning", System.Windows.Forms.MessageBoxButtons.YesNo);
	                
	                //Fast Check to see if the user hit the yes button, if not just abort
	                if(result == System.Windows.Forms.DialogResult.Yes)
	                {
	                    ItemCollection postitems = TankListBox.GetItems;
	
	                    //Open the file for reading.
						using(FileStream fs = new FileStream("SavedLists\\athyr-bast_tanking_order.xml",
						                                    FileMode.Open))
						{
						   XmlSerializer ser = new XmlSerializer(typeof(List<string>));
						   List<String> itemstoload;
						   try
						   {
							   // The list is cleared only after Deserialize succeeds. A corrupt
							   // file therefore leaves the current order untouched and only shows
							   // the error.
							   itemstoload = (List<String>)ser.Deserialize(fs);
							   
							   //Clear the Item List before Loading the saved Items
							   postitems.Clear();
	
							   foreach(string item in itemstoload)
							   {
							   	postitems.Add(item);
							   }
						   }
						   catch(Exception ex2)
						   {     
								string exmessage = "An Error has occured with the Last Athyr-Bast file, This file may be corrupt.";    
								log.Fatal(exmessage,ex2);
								System.Windows.Forms.MessageBox.Show(exmessage);
						   }
						}
	                }
	            }
        	}
	        catch (Exception ex)
	        {
					log.Fatal("Exception Occured at LoadLastBtn_Click",ex);
	        }
        }
        
        /// <summary>
        /// Generate the Chat String for the specified list
        /// with the Tanking Order in order.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CreateList(object sender, RoutedEventArgs e)
        {
        	try
        	{
	            StringBuilder generatedtext = new StringBuilder();
	            StringBuilder messagestring = new StringBuilder();
	            string title = "";
	
	            ItemCollection items = TankListBox.GetItems;
	
	            if(items.Count == 0)
	            {
	                title = "Error Generating Athyr-Bast List";
	                messagestring.AppendLine("There were not any Tanks Present in the list");
	                messagestring.AppendLine("Please add Tanks before generating the list.");
	                System.Windows.Forms.MessageBox.Show(messagestring.ToString(),
	                                                     title,
	                                                     System.Windows.Forms.MessageBoxButtons.OK);
	            }
	            else
	            {
	                // $color1 and $color2 are left in the text as written; this control does not
	                // replace them.
	                generatedtext.Append("<font color='$color1'  face='HYBORIANLARGE'>Athyr-Bast Tanking Order</font><br><br>");
	                generatedtext.Append("<font face='LARGE_BOLD' color='$color2'>");
	
	                //Generate Tanking List
	                for(int i = 0; i < items.Count; i++)
	                {
	                    // Tanks are numbered from 1 in list order, e.g. three tanks give "#1 ",
	                    // "#2 " and "#3 ".
	                    generatedtext.Append("#" + Convert.ToString(i + 1) + " ");
	                    generatedtext.Append(Convert.ToString(items.GetItemAt(i)) + "<br>");
	                }
	                generatedtext.Append("</font>");
	
	                //Invoke the Generate List Event
	                generatescript.Invoke(sender, new GenerateScriptEvent("AthyrBastOrder", "Athyr-Bast Tanking Order", generatedtext.ToString()));
	                SerializeItems();
	            }
        	}
	        catch (Exception ex)
	        {
					log.Fatal("Exception Occured at CreateList",ex);
	        }
        }

        /// <summary>
        /// Key handler to intercept the enter key inside the
        /// Tank txt box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnEnterPress(object sender, KeyEventArgs e)
        {
        	try
        	{
	            //Enter and the return key to be followed by the OnWrite Method
	            if (e.Key == Key.Enter || e.Key == Key.Return)
	            {
	            	//Send a Null object and null event args because they are not Necessary, just need to use the
	            	//method defined above
	                AddTank_Click(null,null);
	            }
        	}
	        catch (Exception ex)
	        {
					log.Fatal("Exception Occured at OnEnterPress",ex);
	        }
        }
        
        /// <summary>
        /// Serialize and save out the current list of items for the 
        /// Athyr-Bast List
        /// </summary>
        private void SerializeItems()
        {
        	try
        	{
	            ItemCollection postitems = TankListBox.GetItems;
	            List<String> items = new List<String>();
	            for (int i = 0; i <= postitems.Count - 1; i++)
	            {
	                // Every item is cast to string. Only strings are ever added, either typed in
	                // or loaded from the saved list.
	                items.Add((string)postitems[i]);
	            }
	
	            //Check to see if the directory already exists, if not creat it
	            if (!Directory.Exists("SavedLists"))
	            {
	                log.Warn("Creating SavedLists Directory");
	                Directory.CreateDirectory("SavedLists");
	            }
	
	            //Open the file for writing.
				using(FileStream fs = new FileStream("SavedLists\\athyr-bast_tanking_order.xml",
	                                    FileMode.Create))
				{
				   XmlSerializer ser = new XmlSerializer(typeof(List<String>));
				   ser.Serialize(fs,items);
				}
        	}
	        catch (Exception ex)
	        {
					log.Fatal("Exception Occured at SerializeItems",ex);
	        }
        }


        /// <summary>
        /// Take an string and make the first character of every
        /// word uppercase.
        /// </summary>
        /// <param name="Input">String to be made proper</param>
        /// <returns>Proper cased string</returns>
        public string ProperCase(string Input)
        {
        	try
        	{
	            StringBuilder N = new StringBuilder();
	            bool toUpper = true;
	            // Only the first letter after whitespace is raised; everything else is lowered.
	            // For example, "hELLO wORLD" becomes "Hello World", while "1st" stays "1st"
	            // because the digit clears toUpper. An empty input gives an empty string.
	            foreach (char C in Input)
	            {
	                char NC = C;
	                if (char.IsWhiteSpace(C))
	                {
	                    toUpper = true;
	                }
	                else if (char.IsLetter(C) && toUpper == true)
	                {
	                    NC = char.ToUpper(C);
	                    toUpper = false;
	                }
	                else
	                {
	                    NC = char.ToLower(C);
	                    toUpper = false;
	                }
	                N.Append(NC);
	            }
	            return N.ToString();
        	}
	        catch (Exception ex)
	        {
					log.Fatal("Exception Occured at ProperCase",ex);
					// A null input makes the foreach throw, so this returns null.
					return Input;
	        }
        }
        
    }
}
