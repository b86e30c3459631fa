using System;
using System.Device.Location;
using System.Windows;
using Microsoft.Phone.Maps.Controls;
using Microsoft.Phone.Tasks;
using TileUpdaterLibrary;
namespace LockTemp
{
    public  static class LockTempUtility
    {
        //-------------------------------------------------------------------

        /** initiates the process of telling the user how to go about setting this app's temperature onto the
         * lock screen. */
        public static void InitiateSetupLockScreen(SharedPreferences prefs)
        {
            // The flag is set only at the end of SetupLockScreen, so the instructions keep
            // appearing until one run gets that far without an exception.
            if (!prefs.PREFKEY_LOCK_SCREEN_SETUP_INITIATED_ALREADY)
            {
                SetupLockScreen(prefs);
            }
        }

        /** tells the user how to go about setting this app's temperature onto the lock screen. */
        public static void SetupLockScreen(SharedPreferences prefs)
        {
            try
            {
                //-------------

                string popupMessageString = LockTemp.Resources.AppResources.IDST_LOCK_INSTRUCTIONS;
                // A blank line separates the instructions from the note.
                popupMessageString += "\n\n";
                popupMessageString += LockTemp.Resources.AppResources.IDST_LOCK_INSTRUCTIONS_NOTE;

                // MessageBox.Show blocks until it is dismissed, so the lock-screen settings open
                // only after the user closes the message.
                MessageBox.Show(popupMessageString);
                // The launch is not awaited, so the flag below is set without waiting for the
                // settings page to open.
                Windows.System.Launcher.LaunchUriAsync(new Uri("ms-settings-lock:"));
                prefs.PREFKEY_LOCK_SCREEN_SETUP_INITIATED_ALREADY = true;
            }
            catch (Exception e)
            {
            }
        }

        //--
        // MAP
        //--

        /** animates the map to this point. */
        public static void AnimateMapTo(Map map, GeoCoordinate geoCoordinate)
        {
            // This centres on the point at zoom level 15 with a parabolic fly-to animation.
            map.SetView(geoCoordinate, 15, MapAnimationKind.Parabolic);
        }

        /** Why have a method for registering for a loaded event on a map?  Because we must reinitialize the token if the user goes to the
         * Settings App and then comes back to our app, apparently. See https://social.msdn.microsoft.com/Forums/windowsapps/en-US/cef56365-f131-4e60-ae8a-a0fe7ff8a6f1/appid-and-token-after-suspended-mode?forum=wpdevelop
         * @param theMap the map to call SetView onto after the user has gone to the settings app to acquire it a new token
         */
        public static void RegisterMapToken(Map map)
        {
            // Each call adds another subscription, so the same map registered twice runs the
            // handler twice per Loaded event.
            map.Loaded += OnMapLoaded;
        }

        /** This routine will fire every time the user goes to settings and comes back to your app,
         * Which is necessary to maintain tokens for the map. via stackoverflow.
         */
        private static void OnMapLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
           // The credentials are reassigned on every Loaded event of a registered map, including
           // when the page reloads after returning from the settings app.
           Microsoft.Phone.Maps.MapsSettings.ApplicationContext.ApplicationId = "INSERT-API-KEY-HERE";
           Microsoft.Phone.Maps.MapsSettings.ApplicationContext.AuthenticationToken = "INSERT-API-KEY-HERE";
        }

        //-------------------------------------------------------------------
    }
}
