/*
 * Keeps the log as one text file in the application's isolated storage, which grows by appending
 * until it is deleted; reading a log that does not exist gives an empty string. Each method opens
 * and disposes its own store and stream, so no handle stays open between calls.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;

namespace TileUpdaterLibrary
{
    /** the errors met while updating the temperature, one timestamped line each, kept until they are reported. */
    public static class ErrorLog
    {
        private const string FILE_NAME = "ErrorLog.txt";

        public static bool DoesLogExist()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                return store.FileExists(FILE_NAME);
        }

        public static string Read()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(FILE_NAME))
                    return "";
                using (StreamReader reader = new StreamReader(store.OpenFile(FILE_NAME, FileMode.Open)))
                    return reader.ReadToEnd();
            }
        }

        public static void Clear()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (store.FileExists(FILE_NAME))
                    store.DeleteFile(FILE_NAME);
            }
        }

        public static void Write(string message)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (StreamWriter writer = new StreamWriter(store.OpenFile(FILE_NAME, FileMode.Append)))
                writer.Write(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + " " + message + "\n");
        }
    }
}
