/*
 * Runs the main window that loads list-building plugins and turns their output into game chat
 * script files. On construction it builds a color map from the colors config section and settles
 * the game folder from config, a folder finder or the user, saving only a user-chosen path. On
 * load it fills ListTypeCombo with a placeholder and one entry per plugin type found in the
 * Plugins DLLs, each wired to CreateScript. Choosing a plugin animates the window to that plugin's
 * size through one shared storyboard, whose Completed handler fixes the end values, and swaps the
 * plugin control into the grid. When a plugin raises GenerateScript, CreateScript adds a channel
 * command, link markup and color values and writes the file into the Scripts folder.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.IO;
using listmaker.aoc.usercontrols;
using System.Reflection;
using System.Configuration;
using System.Text;
using listmaker.aoc.utility;
using System.Collections.Generic;
using log4net;
using log4net.Appender;

namespace listmaker.aoc.application
{
    /// <summary>
    /// Interaction logic for ListMaker.xaml
    /// </summary>
    public partial class appWindow : System.Windows.Window
    {
        #region Variables
        /// <summary>
        /// Logger is named after the App type rather than this window.
        /// </summary>
        private log4net.ILog log = log4net.LogManager.GetLogger(typeof(App));
        /// <summary>
        /// Game folder path; CreateScript appends the Scripts folder and the plugin's file name to
        /// it.
        /// </summary>
        public string AOCFolder = "";
        /// <summary>
        /// One storyboard serves every resize: ExecuteWindowResize clears and refills its children,
        /// and its Completed handler applies the end values kept in the fields below.
        /// </summary>
        private Storyboard story = new Storyboard();

        /// <summary>
        /// Start and end margins of ListTypeCombo; newthickness is reapplied by CompletedStory
        /// because FillBehavior.Stop drops the animated value when the animation ends.
        /// </summary>
        protected Thickness curthickness;
        protected Thickness newthickness;

        /// <summary>
        /// Start and end margins of SendToCombo, kept for the same reason as the ListTypeCombo
        /// pair.
        /// </summary>
        protected Thickness sendtocombocurthickness;
        protected Thickness sendtocombonewthickness;
        /// <summary>
        /// Target window size saved by ExecuteWindowResize so CompletedStory can set it after the
        /// animation.
        /// </summary>
        protected double newwidth;
        protected double newheight;

        /// <summary>
        /// Color names and values from the colors config section with $ references resolved;
        /// CreateScript needs the SubSectionColor key in it.
        /// </summary>
        private Dictionary<string, string> colors; 

        #endregion

        public appWindow()
        {

            log.Debug("Set Color Dictionary");
            // Colors and the game folder are settled before InitializeComponent builds the window.
            colors = GetColorsFromConfig();

            log.Debug("Check if AoCFolder is Present in config file");
            // A missing key yields null rather than an exception; any error reading the
            // configuration is only logged, leaving the folder to the checks below.
            try { AOCFolder = ConfigurationManager.AppSettings.Get("AOCFolder"); }
            catch (System.Exception err) { log.Error(@"Error finding Config", err); }

            log.Debug("Verify AoCFolder Location");
            using (AoCFolderFinder aocff = new AoCFolderFinder())
            {
                
                // Tries the configured path, then the path from GetFolderName, then the user's
                // choice; only the user's choice is written back to the config, and it is stored
                // without another validity check.
                if (!aocff.IsValidAoCFolder(AOCFolder))
                {
                    AOCFolder = aocff.GetFolderName();
                    if (!aocff.IsValidAoCFolder(AOCFolder))
                    {
                        AOCFolder = aocff.UserFindFolderPath();
                        WriteToConfig("AOCFolder", AOCFolder);
                    }
                }
            }

            // Subscribed once here; every later resize reuses this storyboard and handler.
            story.Completed += new EventHandler(CompletedStory);

            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Placeholder entry with no control; ListTypeCombo_SelectionChanged recognizes it by
            // this exact name and ignores it.
            Item x = new Item();
            x.Name = "Select an Option";
            x.UsrControl = null;
            ListTypeCombo.Items.Add(x);
            LoadAssemblies();
        }

        #region Create and Modify UI

        /// <summary>
        /// Loads all Assemblies and their Types that implement the interface IAoCListMakerControl
        /// lists loaded into the ListTypeCombo (ComboBox)
        /// </summary>
        private void LoadAssemblies() {
            List<System.Type> plugins = new List<System.Type>();
            // Scans the Plugins folder relative to the current working directory and skips
            // log4net.dll.
            foreach (string path in Directory.GetFiles("Plugins/", "*.dll"))
            {
                // The type list restarts for each file, so only the current assembly's types are
                // instantiated below.
                plugins = new List<Type>();
                if (!path.Contains(@"log4net.dll"))
                {
                    log.Info("Assembly: " + path);
                    Assembly assemble = Assembly.LoadFrom(path);
                    Type[] types = assemble.GetTypes();

                    foreach (Type type in types)
                    {
                        try
                        {
                            log.Info("Found Type: " + type.ToString());
                            // GetInterface returns null for a type without IAoCListMakerControl,
                            // and calling ToString on that null throws NullReferenceException, so
                            // such types are logged and skipped before plugins.Add.
                            log.Info("Interface: " + type.GetInterface(typeof(IAoCListMakerControl).FullName).ToString());
                            plugins.Add(type);
                        }
                        catch (System.NullReferenceException err)
                        {
                            log.Fatal("No Interface Found for: " + type.ToString(), err);
                        }
                    }

                    foreach (Type item in plugins)
                    {
                        // Each plugin type needs a public parameterless constructor and must
                        // derive from Control for this cast to succeed.
                        Control instance = (Control)Activator.CreateInstance(item);
                        if (instance is listmaker.aoc.usercontrols.IAoCListMakerControl)
                        {
                            listmaker.aoc.usercontrols.IAoCListMakerControl listcontrol = (listmaker.aoc.usercontrols.IAoCListMakerControl)instance;
                            // Every plugin's GenerateScript is routed to CreateScript, and the
                            // combo entry keeps the instance so that selecting it can show the
                            // control.
                            listcontrol.GenerateScript += new EventHandler<GenerateScriptEvent>(CreateScript);
                            ListTypeCombo.Items.Add(new Item(listcontrol.DisplayedName.ToString(), ref instance));                                

                        }
                    }
                }
            }   
        }

        /// <summary>
        /// Calls the appropriate movement Method to move the ListTypeCombo to the appropriate
        /// vertical position.
        /// </summary>
        /// <param name="newHeight">new Height of the Window ( - Constant)</param>
        private void MoveListTypeCombo(double newHeight)
        {
            // The top margin follows the new window height: 600 gives ceil(600 / 6) + 3 = 103,
            // while the left margin is fixed at 10.
            double curveConstant = 6.0;

            curthickness = new Thickness(ListTypeCombo.Margin.Left, ListTypeCombo.Margin.Top, ListTypeCombo.Margin.Right, ListTypeCombo.Margin.Bottom);
            newthickness = new Thickness(10.0, Math.Ceiling(newHeight / curveConstant) + 3, 0, 0);
            
            ThicknessAnimation thick = new ThicknessAnimation();
            thick.Duration = new TimeSpan(0, 0, 1);
            thick.From = curthickness;
            thick.To = newthickness;
            // FillBehavior.Stop releases the margin when the animation ends, so CompletedStory
            // sets newthickness afterwards.
            thick.FillBehavior = FillBehavior.Stop;

            //  Configure the animation to target the property Margin
            Storyboard.SetTarget(thick, ListTypeCombo);            
            Storyboard.SetTargetProperty(thick, new PropertyPath(FrameworkElement.MarginProperty));
            //  Add the animation to the storyboard
            story.Children.Add(thick);
        }

        private void MoveSendToCombo(double newHeight)
        {

            double curveConstant = 6.0;

            sendtocombocurthickness = new Thickness(SendToCombo.Margin.Left, SendToCombo.Margin.Top, SendToCombo.Margin.Right, SendToCombo.Margin.Bottom);
            // Same top position as ListTypeCombo, but a left margin of 175 places it beside that
            // combo.
            sendtocombonewthickness = new Thickness(175.0, Math.Ceiling(newHeight / curveConstant) + 3, 0, 0);

            ThicknessAnimation thick = new ThicknessAnimation();
            thick.Duration = new TimeSpan(0, 0, 1);
            thick.From = sendtocombocurthickness;
            thick.To = sendtocombonewthickness;
            thick.FillBehavior = FillBehavior.Stop;

            //  Configure the animation to target the property Margin
            Storyboard.SetTarget(thick, SendToCombo);
            Storyboard.SetTargetProperty(thick, new PropertyPath(FrameworkElement.MarginProperty));
            //  Add the animation to the storyboard
            story.Children.Add(thick);
        }

        /// <summary>
        /// Calls the appropriate movement Method to resize the window
        /// </summary>
        /// <param name="newWidth">The Width you want the Window to be</param>
        /// <param name="newHeight">The height you want the window to be</param>
        private void ExecuteWindowResize(double newWidth, double newHeight)
        {
            // Clearing first drops the previous run's animations, so only this resize's four
            // animations play together.
            story.Children.Clear();

            //Get the new Width and Height
            newwidth = newWidth;
            newheight = newHeight;

            //Create animation objects
            DoubleAnimation width = new DoubleAnimation();
            width.Duration = new TimeSpan(0, 0, 1);
            // Animates from the current size to the target over one second; the targets are also
            // stored in fields because Stop makes Width and Height revert when the animation
            // finishes.
            width.From = this.Width;
            width.To = newWidth;
            width.FillBehavior = FillBehavior.Stop;

            DoubleAnimation height = new DoubleAnimation();
            height.Duration = new TimeSpan(0, 0, 1);
            height.From = this.Height;
            height.To = newHeight;
            height.FillBehavior = FillBehavior.Stop;


            //  Configure the animation to target Width and Height
            Storyboard.SetTarget(width, this);
            Storyboard.SetTarget(height, this);
            Storyboard.SetTargetProperty(width, new PropertyPath(Window.WidthProperty));
            Storyboard.SetTargetProperty(height, new PropertyPath(Window.HeightProperty));

            //  Add the animation to the storyboard
            story.Children.Add(width);
            story.Children.Add(height);

            // The combo animations are added before Begin, so all four start in the same
            // storyboard.
            MoveListTypeCombo(newHeight);
            MoveSendToCombo(newHeight);
            story.Begin();
        }
        #endregion

        #region Comman calling Methods
        /// <summary>
        /// Writes to app.config file
        /// </summary>
        /// <param name="Key">Any valid value - no spaces</param>
        /// <param name="Value">Any value that doens't include " character</param>
        private void WriteToConfig(string Key, string Value) 
        {
            // Opens the executable's own config; Remove then Add replaces any existing value, Save
            // writes only modified sections, and RefreshSection makes later AppSettings reads see
            // the new value.
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings.Remove(Key);
            config.AppSettings.Settings.Add(Key, Value);
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }
        
        /// <summary>
        /// Retreives all the key value pairs in the colors config section and puts them 
        /// into a generic dictionary of string,string for runtime use. If the value has a $ at the front
        /// the value is another key with a value, that value is read and the key with the $ is replaced with 
        /// the correct value
        /// </summary>
        /// <returns>Dictionary(of string, string)</returns>
        protected Dictionary<string, string> GetColorsFromConfig()
        {
            System.Collections.Generic.Dictionary<string, string> retval = new Dictionary<string, string>();
            System.Collections.Generic.List<string> keys = new List<string>();
            
            // Reads the custom colors section as a NameValueCollection and copies it in config
            // order.
            System.Collections.Specialized.NameValueCollection config = (System.Collections.Specialized.NameValueCollection)ConfigurationManager.GetSection("colors");
            for (int count = 0; count < config.Count; count++)
            {
                retval.Add(config.Keys[count], config[count]);
                keys.Add(config.Keys[count]);
            }

            // Resolves one level of reference in config order: with A = #FF0000 and B = $A, B
            // becomes #FF0000; a reference to a key missing from the section throws
            // KeyNotFoundException, and a reference to a value still starting with $ copies that
            // text unless that key was resolved earlier.
            foreach (string key in keys) 
            {
                if (retval[key].Substring(0,1) == "$") 
                {
                    retval[key] = retval[retval[key].Substring(1)];
                }
            }
            return retval;
        }

        #endregion

        #region Script GeneratorMethods

        /// <summary>
        /// Writes the script file and tells the user whether it succeeded.
        /// </summary>
        /// <param name="FileName">Full Path to the file</param>
        /// <param name="ScriptText">Text of the script</param>
        
        private void WriteScriptFile(string FileName, string Name, string ScriptText)
        {
            // The success message names the chosen list by the selected combo item's text and
            // gives the slash command, which is the script's file name.
            string title = ""; StringBuilder msg = new StringBuilder();
            try
            {
                System.IO.File.WriteAllText(FileName, ScriptText);
                title += "Success";
                msg.AppendLine(ListTypeCombo.SelectedItem.ToString() + " has been Successsfully created!");
                msg.AppendLine("To use your new list Type /" + Name + " into your chat window.");
                MessageBox.Show(msg.ToString(), title, MessageBoxButton.OK);
            }
            catch (Exception err)
            {
                // Any exception from the write is logged and reported in a dialog rather than
                // rethrown.
                log.Error("Error Writing Script File", err);
                title = "Error writing the script file";
                msg.AppendLine("There was a error writing the script file, the reason was the AoC List Maker was unable to write the file.");

                MessageBox.Show(msg.ToString(), title, MessageBoxButton.OK);
            }

        }

        #endregion

        /// <summary>
        /// Once the window finishes resizing complete the comletion of thickness of 
        /// ListTypeCombo to newtickness and the with and height of the window
        /// </summary>
        private void CompletedStory()
        {
            SendToCombo.Margin = sendtocombonewthickness;
            ListTypeCombo.Margin = newthickness;
            this.Width = newwidth;
            this.Height = newheight;
        }

        /// <summary>
        /// Applies the end values after the Stop-filled animations release their properties, so
        /// both combos and the window keep the target layout.
        /// </summary>
        private void CompletedStory(object sender, EventArgs e) 
        {
            SendToCombo.Margin = sendtocombonewthickness;
            ListTypeCombo.Margin = newthickness;
            this.Width = newwidth;
            this.Height = newheight;
        }

        private void CreateScript() { }
        private void CreateScript(object sender, GenerateScriptEvent e)
        {
            string fullfilename = ""; StringBuilder sb = new StringBuilder(); string scripttext = "";
            
            // The script goes into the Scripts subfolder of AOCFolder under the file name the
            // plugin supplies.
            fullfilename = AOCFolder + "/Scripts/" + e.ScriptFileName;

            // Picks the chat command from SendToCombo's text: no selection or an unrecognized
            // entry falls back to /raid, and Me maps to /text.
            ComboBoxItem send = SendToCombo.SelectedItem as ComboBoxItem;
            if (send == null || send.Content.ToString() == "Raid")
            {
                sb.Append("/raid ");
            }
            else if (send.Content.ToString() == "Group")
            {
                sb.Append("/group ");
            }
            else if (send.Content.ToString() == "Guild")
            {
                sb.Append("/guild ");
            }
            else if (send.Content.ToString() == "Me")
            {
                sb.Append("/text ");
            }
            else 
            {
                sb.Append("/raid ");
            }
            
            sb.Append("<a href=\"text://");
            sb.Append(e.ScriptContent);
            sb.Append("<br><font color='" + colors["SubSectionColor"] + "'>This Script was Created by AoC List Maker");
            sb.Append("<br>http://listmaker.example");
            sb.Append("<br>Sample Author - Sample Character [Sample Guild]</font>");
            sb.Append("\">" + e.ScriptName + "</a>");

            scripttext = sb.ToString();

            // Each $name in the text becomes that color's value; keys are applied in dictionary
            // order, so if a key that is a prefix of another, such as $Sub and $SubSection, is
            // applied first, it replaces part of the longer token.
            foreach (KeyValuePair<string,string> kvp in colors) 
            {
                scripttext = scripttext.Replace("$" + kvp.Key, kvp.Value);
            }

            WriteScriptFile(fullfilename, e.ScriptFileName, scripttext);            
        }


        private void ListTypeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The cast relies on every combo entry being an Item, as Window_Loaded and
            // LoadAssemblies add them.
            Item selecteditem = (Item)ListTypeCombo.SelectedItem;
            if (!(selecteditem.Name == "Select an Option")) 
            {

                listmaker.aoc.usercontrols.IAoCListMakerControl listcontrol = (listmaker.aoc.usercontrols.IAoCListMakerControl)selecteditem.UsrControl;
                // Starts the animated resize to the plugin's preferred size, while the content
                // swap below happens at once.
                ExecuteWindowResize(listcontrol.WindowWidth, listcontrol.WindowHeight);
                // Clearing removes the previous plugin's control, so both combos are re-added
                // first to stay on screen.
                WindowGrid.Children.Clear();
                WindowGrid.Children.Add(ListTypeCombo);
                WindowGrid.Children.Add(SendToCombo);                
                WindowGrid.Children.Add(selecteditem.UsrControl);
                
            }
        }
        
    }

    /// <summary>
    /// Combo entry that pairs a display name with a plugin control; ToString supplies the text the
    /// combo shows.
    /// </summary>
    internal class Item
        {
            public string Name;
            public Control UsrControl;

            public Item() { }
            public Item(string name, ref Control control)
            {
                this.Name = name;
                this.UsrControl = control;
            }

            public override string ToString()
            {
                return Name;
            }
        }
}
