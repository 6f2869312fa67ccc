/*
 * Tests AoCFolderFinder in three ways: folder validation against a temporary folder and an empty
 * AgeOfConan.exe, reading the install path from each of two HKLM keys, and getting an empty path
 * when no install is recorded. The registry test first notes which part of the key is new, so that
 * cleanup removes only what the test added.
 */
using System;
using System.IO;
using Microsoft.Win32;
using listmaker.aoc.utility;
using Xunit;

namespace listmaker.aoc.tests
{
    public class AoCFolderFinderTests
    {
        private const string AoCKey = @"Software\Funcom\Age of Conan";
        private const string Wow6432AoCKey = @"Software\Wow6432Node\Funcom\Age of Conan";

        private readonly AoCFolderFinder finder = new AoCFolderFinder();

        [Fact]
        public void IsValidAoCFolder_NeedsAnExistingFolderHoldingAgeOfConanExe()
        {
            // A fresh GUID gives a path that does not exist yet, so the first checks see a missing
            // folder.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Assert.False(finder.IsValidAoCFolder(""));
            Assert.False(finder.IsValidAoCFolder(folder));

            Directory.CreateDirectory(folder);
            try
            {
                // The folder exists but holds no executable, so it still fails.
                Assert.False(finder.IsValidAoCFolder(folder));
                // The path the code checks, as it builds it: under Mono this names a file beside the folder.
                File.WriteAllText(folder + "\\AgeOfConan.exe", "");
                Assert.True(finder.IsValidAoCFolder(folder));
            }
            finally
            {
                // The recursive delete below would not reach a file written beside the folder, so
                // the file is deleted on its own.
                File.Delete(folder + "\\AgeOfConan.exe");
                Directory.Delete(folder, true);
            }
        }

        [Theory]
        [InlineData(AoCKey)]
        [InlineData(Wow6432AoCKey)]
        public void GetFolderName_ReadsLastInstalledClient(string key)
        {
            // This must run before CreateSubKey, while the missing levels can still be found.
            string created = FirstMissingKey(key);
            using (RegistryKey aoc = Registry.LocalMachine.CreateSubKey(key))
            {
                aoc.SetValue("LastInstalledClient", @"C:\Funcom\Age of Conan");
            }
            try
            {
                Assert.Equal(@"C:\Funcom\Age of Conan", finder.GetFolderName());
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(created);
            }
        }

        [Fact]
        public void GetFolderName_IsEmptyWithoutAnInstall()
        {
            // This passes only on a machine where neither key holds LastInstalledClient.
            Assert.Equal("", finder.GetFolderName());
        }

        /// <summary>
        /// The first key on the path to key that doesn't exist yet: deleting it removes all that creating key adds.
        /// </summary>
        private static string FirstMissingKey(string key)
        {
            string[] names = key.Split('\\');
            // If every level of the key already exists, count grows past names.Length and
            // string.Join throws.
            for (int count = 1; ; count++)
            {
                // For example, with "Software\Funcom\Age of Conan" and no Funcom key, count 2
                // returns "Software\Funcom".
                string path = string.Join("\\", names, 0, count);
                using (RegistryKey existing = Registry.LocalMachine.OpenSubKey(path))
                {
                    if (existing == null) { return path; }
                }
            }
        }
    }
}
