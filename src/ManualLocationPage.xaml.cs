/*
 * Lets the user pick a location by panning a hybrid map, optionally centred first on a one-shot
 * position fix, and saves the map centre as the manual location in shared preferences. A non-null
 * watcher field means a fix is in progress. While it is set, the find-me button is disabled and
 * the progress bar is shown, until the first position report clears it.
 */
using Microsoft.Phone.Controls;
using TileUpdaterLibrary;
using System.Device.Location;
using Microsoft.Phone.Shell;

namespace LockTemp
{
    public partial class ManualLocationPage : PhoneApplicationPage
    {
        private GeoCoordinateWatcher m_geoWatcher;
        private ApplicationBarEx m_barEx;
        private ApplicationBarItemEx m_findMeMenuButton;

        public ManualLocationPage()
        {
            InitializeComponent();
            // Must come before UpdateEnabling, because BindAppBarItems is what assigns the find-me
            // button that UpdateEnabling reads.
            InitializeApplicationBar();
            LoadPreferences();
            UpdateEnabling();
            m_map.CartographicMode = Microsoft.Phone.Maps.Controls.MapCartographicMode.Hybrid;
            LockTempUtility.RegisterMapToken(m_map);
        }

        // code -------------------------------------------------------------

        private void InitializeApplicationBar()
        {
            // The null check keeps the bar wrapper from being built twice.
            if (m_barEx == null)
            {
                m_barEx = new ApplicationBarEx(typeof(LockTemp.Resources.AppResources), ApplicationBar);
                BindAppBarItems();
                OnPrepareOptionsMenu();
            }
        }

        public void BindAppBarItems()
        {
            //-------------
            // find appbar items -- here we have just one.
            //-------------

            // why Ex? because perhaps you don't want all appbar items on all pages, and therefore all resx files... oops, this file includes
            // all appbar items... readers can adapt.
            m_findMeMenuButton = m_barEx.getItemByIdThrow("IDST_MENUITEM_FIND_ME");
        }

        public void OnPrepareOptionsMenu()
        {
            //-------------

            if (m_barEx != null)
            {
                //-------------
                // manage appbar menu
                //-------------
                bool appIsRunningInDebugMode = false;
                m_barEx.updateOnlyIfNecessary(appIsRunningInDebugMode);
            } // end if
        } // end OnPrepareOptionsMenu

        private void LoadPreferences()
        {
            var prefs = new SharedPreferences();
            // A latitude and longitude that are both zero count as no saved location, leaving the
            // map at its default view.
            if ((0 == prefs.PREFKEY_MANUAL_LOCATION_LAT) && (0 == prefs.PREFKEY_MANUAL_LOCATION_LON))
            {
                return;
            }
            LockTempUtility.AnimateMapTo(m_map, new GeoCoordinate(prefs.PREFKEY_MANUAL_LOCATION_LAT, prefs.PREFKEY_MANUAL_LOCATION_LON));
        }

        //---

        private void OnCommandOk(object sender, System.EventArgs e)
        {
            var prefs = new SharedPreferences();
            // Saving switches the preferences from device location to manual location and stores
            // the current map centre, not a tapped point.
            prefs.PREFKEY_USE_MY_LOCATION = false;
            prefs.PREFKEY_USE_MANUAL_LOCATION = true;
            prefs.PREFKEY_MANUAL_LOCATION_LAT = m_map.Center.Latitude;
            prefs.PREFKEY_MANUAL_LOCATION_LON = m_map.Center.Longitude;
            NavigationService.GoBack();
        }

        private void OnCommandCancel(object sender, System.EventArgs e)
        {
            NavigationService.GoBack();
        }

        private void OnCommandFindMe(object sender, System.EventArgs e)
        {
            //------
            // current location
            //------
            m_geoWatcher = new GeoCoordinateWatcher(GeoPositionAccuracy.High);
            // Each tap replaces the watcher field with a new high-accuracy watcher, and
            // UpdateEnabling then disables find-me and shows the progress bar.
            m_geoWatcher.PositionChanged += OnPositionChanged;
            m_geoWatcher.Start();
            UpdateEnabling();
        }

        private void OnPositionChanged(object sender, GeoPositionChangedEventArgs<GeoCoordinate> e)
        {
            // A report without a location still stops the watcher, so the map simply stays where
            // it is.
            if (e.Position.Location != null)
            {
                LockTempUtility.AnimateMapTo(m_map, e.Position.Location);
            }
            // The watcher is stopped and dropped after the first report, making the lookup
            // one-shot, and the null check skips any report that arrives after that.
            if (null != m_geoWatcher)
            {
                m_geoWatcher.Stop();
                m_geoWatcher = null;
                UpdateEnabling();
            }
        }

        private void UpdateEnabling()
        {
            m_findMeMenuButton.setEnabled(null == m_geoWatcher);
            m_updatingProgressBar.Visibility = (null != m_geoWatcher) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }
    }
}
