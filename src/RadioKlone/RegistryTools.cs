/*
 * Reads and writes named values under one key in the current user's registry hive, and returns the
 * application's base folder and the user's Documents folder.
 */
using System;
using Microsoft.Win32;

namespace Radio2MP3Project
{
    class RegistryTools
    {
        private const string KEY = "Software\\RadioKlone";

        public object Read(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KEY))
            {
                // Gives null both when the key is absent and when the value name is absent.
                return (key != null) ? key.GetValue(name) : null;
            }
        }

        public void Write(string name, object value)
        {
            // CreateSubKey opens the key, or creates it first if it does not exist.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY))
            {
                key.SetValue(name, value);
            }
        }

        public string GetMyAppData()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        public string GetMyDocs()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }
    }
}
