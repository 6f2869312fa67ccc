/*
 * Finds the AoC install folder. GetFolderName reads a registry value, IsValidAoCFolder checks that
 * a folder holds AgeOfConan.exe, and UserFindFolderPath falls back to asking the user through a
 * folder browser. Misses are logged as warnings and reported as an empty string or false rather
 * than thrown.
 */
using System;
using Microsoft.Win32;
using System.IO;

namespace listmaker.aoc.utility
{
    public class AoCFolderFinder: IDisposable
    {
        private log4net.ILog log = log4net.LogManager.GetLogger(typeof(AoCFolderFinder));

        void IDisposable.Dispose()
        {
            
        }

        public string GetFolderName()
        {
            // Tries the native key first, then the Wow6432Node path where 32-bit programs register
            // on 64-bit Windows. Both are opened read-only.
            RegistryKey AoCInstallDir = Registry.LocalMachine.OpenSubKey(@"Software\Funcom\Age of Conan", false);
            //Check to see if we get the proper registry keys.
            if (AoCInstallDir == null) {
                log.Warn(@"Registry Key: ""Software\Funcom\Age of Conan"" is null");
                AoCInstallDir = Registry.LocalMachine.OpenSubKey(@"Software\Wow6432Node\Funcom\Age of Conan", false);
                if (AoCInstallDir == null)
                {
                    log.Warn(@"Registry Key: ""Software\Wow6432Node\Funcom\Age of Conan"" is null");
                    return "";
                }
            }
            // A missing LastInstalledClient value comes back null and is turned into an empty
            // string, so callers only test for empty.
            string retval = (string)AoCInstallDir.GetValue("LastInstalledClient");
            if (retval == null) { return ""; }
            else { return retval; }
        }

        public bool IsValidAoCFolder(string FolderPath) 
        {
            if (string.IsNullOrEmpty(FolderPath)) { log.Warn("Null or Empty Path: \"" + FolderPath + "\" is null"); return false; }
            if (!Directory.Exists(FolderPath)) { log.Warn("Invalid Folder Path: \"" + FolderPath); return false; }
            FolderPath += "\\AgeOfConan.exe";
            if (!File.Exists(FolderPath)) { log.Warn("File Does Not Exist: \"" + FolderPath); return false; }
            return true;
        }

        public string UserFindFolderPath()
        {
            string FolderName = "";
            do
            {
                System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
                dlg.Description = "BaneList Creator was unable to find AoC folder, please locate it.";

                System.Windows.Forms.DialogResult result = dlg.ShowDialog();
                FolderName = dlg.SelectedPath;

                // Leaves on a valid folder or on any result other than OK. Cancelling therefore
                // returns the dialog's SelectedPath, which can be empty or invalid.
                if (IsValidAoCFolder(FolderName) || result != System.Windows.Forms.DialogResult.OK) { break; }

                String caption = "Incorrect Folder";
                String message = "The folder you selected does not appear to be the AoC folder, please try again";
                System.Windows.Forms.MessageBox.Show(message, caption); 
            } while (!IsValidAoCFolder(FolderName));

            return FolderName;
        }
    }
}
