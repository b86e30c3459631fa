using System.IO.IsolatedStorage;
using System.Runtime.CompilerServices;

namespace TileUpdaterLibrary
{
    /** the app's settings. each PREFKEY_* is read from and written to the application settings under its own
     * name at once, so every instance sees what another one set; save() writes them to the phone's storage. */
    public class SharedPreferences
    {
        public bool PREFKEY_USE_MY_LOCATION { get { return Get(false); } set { Set(value); } }
        public bool PREFKEY_USE_MANUAL_LOCATION { get { return Get(false); } set { Set(value); } }
        public double PREFKEY_MANUAL_LOCATION_LAT { get { return Get(0.0); } set { Set(value); } }
        public double PREFKEY_MANUAL_LOCATION_LON { get { return Get(0.0); } set { Set(value); } }
        public bool PREFKEY_CELCIUS { get { return Get(true); } set { Set(value); } }
        public bool PREFKEY_TOAST_ERRORS { get { return Get(false); } set { Set(value); } }
        public bool PREFKEY_LOCK_SCREEN_SETUP_INITIATED_ALREADY { get { return Get(false); } set { Set(value); } }
        public string PREFKEY_ERROR_TOAST { get { return Get(""); } set { Set(value); } }
        public string PREFKEY_LAST_RESPONSE { get { return Get(""); } set { Set(value); } }

        public bool LocationEnabled
        {
            get { return PREFKEY_USE_MY_LOCATION || PREFKEY_USE_MANUAL_LOCATION; }
        }

        public void save()
        {
            IsolatedStorageSettings.ApplicationSettings.Save();
        }

        private static T Get<T>(T defaultValue, [CallerMemberName] string key = null)
        {
            T value;
            return IsolatedStorageSettings.ApplicationSettings.TryGetValue(key, out value) ? value : defaultValue;
        }

        private static void Set(object value, [CallerMemberName] string key = null)
        {
            IsolatedStorageSettings.ApplicationSettings[key] = value;
        }
    }
}
