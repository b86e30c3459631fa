/*
 * Drives the app's main page: each time the page is entered it loads preferences and wires the
 * controls once, then asks App.UpdateAgentAndTile for a temperature result and shows it with a map
 * marker; on leaving, it saves the preferences. UpdateEnabling is the one place that maps the
 * shared state (m_prefs, m_refreshing, m_latestResult) onto control visibility, enabling, the
 * location picker and the pivot pages. It runs before, during and after each refresh. Picker and
 * switch handlers write preferences and then start a refresh. m_prefs is null outside the
 * navigated-to span, so most steps check it first.
 */
using System;
using System.Device.Location;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Threading.Tasks;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Maps.Controls;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Shell;
using TileUpdaterLibrary;
using System.Resources;
using LockTemp.Resources;


namespace LockTemp
{
    public partial class MainPage : PhoneApplicationPage
    {
		private static LicenseInformation m_licenseInfo = new LicenseInformation();

		private const int PIVOT_DATA = 0;
		private const int PIVOT_SETTINGS = 0;

		private const int LOCATION_DISABLED = 0;
		private const int LOCATION_AUTO = 1;
		private const int LOCATION_MANUAL = 2;

		private ApplicationBarEx m_barEx;

		private ApplicationBarItemEx m_purchaseMenuButton;
		private ApplicationBarItemEx m_unitsMenuButton;
		private ApplicationBarItemEx m_refreshMenuButton;

		private Brush m_redBrush = new SolidColorBrush(Colors.Red);
		private Brush m_foregroundBrush = (Brush)Application.Current.Resources["PhoneForegroundBrush"];

		/// <summary>
		/// Preferences loaded in OnNavigatedTo, then saved and set to null in OnNavigatedFrom, so
		/// null means the page is not currently shown.
		/// </summary>
		private SharedPreferences m_prefs;

		/// <summary>
		/// True while UpdateAgentAndTile awaits a result; it blocks overlapping refreshes and
		/// drives the progress bar and the refresh button.
		/// </summary>
		private bool m_refreshing = false;

		/// <summary>
		/// Invalid until the first refresh finishes; UpdateEnabling shows either the temperature
		/// and map or the failure text from it.
		/// </summary>
		private TileUpdater.Result m_latestResult = TileUpdater.Result.Invalid;

		private bool m_eventHandlersSetUp = false;

		/// <summary>
		/// TickCount deadline for ignoring picker SelectionChanged events; UpdateEnabling sets
		/// SelectedItemKey itself and moves this to now plus 1000 ms, so at TickCount 50000 events
		/// are ignored until 51000 instead of being taken as a user choice.
		/// </summary>
		private int m_whenStopIgnoringLocationPickerSelectionChange = 0;

        // Constructor
        public MainPage()
        {
            // Must come first so the named XAML controls exist; picker items are added before any
            // UpdateEnabling call selects a key.
            InitializeComponent();
			InitializeApplicationBar();

			SetupLocationPickerItem();

			m_map.CartographicMode = Microsoft.Phone.Maps.Controls.MapCartographicMode.Hybrid;

			LockTempUtility.RegisterMapToken(m_map);
		}

		private void InitializeApplicationBar()
		{
			if (m_barEx == null)
			{
				m_barEx = new ApplicationBarEx(typeof(LockTemp.Resources.AppResources), ApplicationBar);

				BindAppBarItems();

				OnPrepareOptionsMenu();
			}
		}

		public void BindAppBarItems()
		{
			m_purchaseMenuButton = m_barEx.getItemByIdThrow("IDST_MENUITEM_PURCHASE");
			m_unitsMenuButton = m_barEx.getItemByIdThrow("IDST_MENUITEM_UNITS");
			m_refreshMenuButton = m_barEx.getItemByIdThrow("IDST_MENUITEM_REFRESH");
		}

		public void OnPrepareOptionsMenu()
		{
			if (m_barEx != null)
			{
				bool enableDumpError = false;

				// The purchase entry is shown only in trial mode; enableDumpError is fixed to
				// false here, so it never forces the entry on.
				m_purchaseMenuButton.setVisible(enableDumpError || m_licenseInfo.IsTrial());

				m_barEx.updateOnlyIfNecessary(enableDumpError);
			}
		}

		private void OnCommandPurchase(object sender, EventArgs e)
		{
			new Microsoft.Phone.Tasks.MarketplaceDetailTask().Show();
		}

		private void OnCommandAbout(object sender, EventArgs e)
		{
			NavigationService.Navigate(new Uri(R.page.about, UriKind.Relative));
		}

		private void OnCommandCueBrain(object sender, EventArgs e)
		{
			Microsoft.Phone.Tasks.MarketplaceDetailTask marketPlaceDetailTask = new Microsoft.Phone.Tasks.MarketplaceDetailTask();
			marketPlaceDetailTask.ContentIdentifier = "00000000-0000-0000-0000-000000000000";
			marketPlaceDetailTask.Show();
		}

		protected override void OnNavigatedTo(NavigationEventArgs e)
		{
			base.OnNavigatedTo(e);

			// A fresh object on every arrival, since OnNavigatedFrom drops the old one after
			// saving it.
			m_prefs = new SharedPreferences();
			m_prefs.PREFKEY_ERROR_TOAST = AppResources.IDST_ERROR_UPDATING_TEMP;

			SetupEventHandlers();

			UpdateEnabling();

			// Not awaited, so navigation completes while the refresh runs; the m_refreshing guard
			// stops a second refresh from starting.
			UpdateAgentAndTile();
		}

		private void SetupEventHandlers()
		{
			// OnNavigatedTo runs on every return to the page, so this flag attaches each handler
			// only once; the switch state is copied from prefs before its handlers attach, so that
			// first assignment does not write back.
			if (!m_eventHandlersSetUp)
			{
				m_setupLockScreenButton.Click += OnClickSetupLockScreenButton;
				m_reportErrorButton.Click += OnClickReportErrorButton;
				m_reportErrorButton2.Click += OnClickReportErrorButton;
				m_whyButton.Click += OnClickWhyButton;
				m_locationPickerItem.SelectionChanged += OnLocationPickerSelectionChanged;
				m_toastErrorsSwitch.IsChecked = m_prefs.PREFKEY_TOAST_ERRORS;
				m_toastErrorsSwitch.Checked += OnToastErrorsSwitchIsCheckedChanged;
				m_toastErrorsSwitch.Unchecked += OnToastErrorsSwitchIsCheckedChanged;

				m_eventHandlersSetUp = true;
			}
		}

		protected override void OnNavigatedFrom(NavigationEventArgs e)
		{
			// An async method runs synchronously up to its first await, so this takes m_prefs and
			// starts App.UpdateAgentAndTile before the lines below save and clear it.
			UpdateAgentAndTile();

			if (m_prefs != null)
			{
				m_prefs.save();
				m_prefs = null;
			}

			base.OnNavigatedFrom(e);
		}

		async Task<TileUpdater.Result> UpdateAgentAndTile()
		{
			TileUpdater.Result refreshResult = TileUpdater.Result.Invalid;

			// A call made during another refresh returns Invalid at once and leaves m_latestResult
			// unchanged.
			if (!m_refreshing)
			{
				m_refreshing = true;
				UpdateEnabling();

				// Falls back to new preferences when the page has already released m_prefs.
				SharedPreferences prefs = m_prefs != null ? m_prefs : new SharedPreferences();

				refreshResult = await App.UpdateAgentAndTile(prefs);

				UpdateEnabling();

				if (refreshResult.IsValid()) 
				{
					m_temperatureTextBlock.Text = String.Format(AppResources.IDST_TEMPERATURE_IS_X, refreshResult.m_temperature);

					// Blanked when IsNormalizedFunny is false so that text from an earlier result
					// does not remain; UpdateEnabling hides the block in that case as well.
					if (refreshResult.IsNormalizedFunny())
						m_normalizedTemperatureTextBlock.Text = String.Format(AppResources.IDST_TEMPERATURE_WILL_SHOW_AS_X, refreshResult.m_normalizedTemperature);
					else
						m_normalizedTemperatureTextBlock.Text = "";																		   

					LockTempUtility.AnimateMapTo(m_map, refreshResult.m_location);
					AddCurrentPosMarkerToMap(refreshResult.m_location);

					m_mapAppearStoryboard.Begin();
				}

				m_latestResult = refreshResult;
				m_refreshing = false;
				UpdateEnabling();
			}

			return refreshResult;
		}

		/// <summary>
		/// Replaces every map layer with a single layer that holds a 20 by 20 accent-filled circle,
		/// so only the latest position is marked.
		/// </summary>
		private void AddCurrentPosMarkerToMap(GeoCoordinate coord)
		{
			// Clear existing child element(s)
			m_map.Layers.Clear();

			Ellipse myCircle = new Ellipse();
			myCircle.Stroke = (Brush)Application.Current.Resources["PhoneBackgroundBrush"];
			myCircle.Fill = (Brush)Application.Current.Resources["PhoneAccentBrush"];
			myCircle.Height = 20;
			myCircle.Width = 20;
			myCircle.Opacity = 50;

			// Create a MapOverlay to contain the circle.
			MapOverlay myLocationOverlay = new MapOverlay();
			myLocationOverlay.Content = myCircle;
			// Origin 0.5,0.5 places the circle's centre, not its top-left corner, on the
			// coordinate.
			myLocationOverlay.PositionOrigin = new Point(0.5, 0.5);
			myLocationOverlay.GeoCoordinate = coord;

			// Create a MapLayer to contain the MapOverlay.
			MapLayer myLocationLayer = new MapLayer();
			myLocationLayer.Add(myLocationOverlay);

			m_map.Layers.Add(myLocationLayer);
		}

		private void OnLocationPickerSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Skips events while prefs are released, and skips the selections UpdateEnabling made
			// within the last second.
			if (m_prefs != null && Environment.TickCount > m_whenStopIgnoringLocationPickerSelectionChange)
			{
				bool initiateSetupLockScreen = false;

				switch (m_locationPickerItem.SelectedItemKey)
				{
					case "LOCATION_DISABLED":
						m_prefs.PREFKEY_USE_MY_LOCATION = false;
						m_prefs.PREFKEY_USE_MANUAL_LOCATION = false;
						break;

					case "LOCATION_AUTO":
						// Lock-screen setup is offered only when automatic location was off before
						// this choice.
						if (!m_prefs.PREFKEY_USE_MY_LOCATION)
							initiateSetupLockScreen = true;
						m_prefs.PREFKEY_USE_MY_LOCATION = true;
						m_prefs.PREFKEY_USE_MANUAL_LOCATION = false;
						break;

					case "LOCATION_MANUAL":
						// Leaves both location flags as they are and only opens the manual
						// location page.
						NavigationService.Navigate(new Uri(R.page.manual_location, UriKind.Relative));
						break;
				}

				UpdateEnabling();

				UpdateAgentAndTile();

				if (initiateSetupLockScreen)
					LockTempUtility.InitiateSetupLockScreen(m_prefs);
			}
		}

		private void OnToastErrorsSwitchIsCheckedChanged(object sender, RoutedEventArgs e)
		{
			if (m_toastErrorsSwitch.IsChecked != null && m_prefs != null)
			{
				m_prefs.PREFKEY_TOAST_ERRORS = m_toastErrorsSwitch.IsChecked.Value;
			}
		}

		private void OnCommandUnits(object sender, EventArgs e)
		{
			// Flips the unit and refreshes, so the temperature is fetched again and UpdateEnabling
			// swaps the icon.
			m_prefs.PREFKEY_CELCIUS = !m_prefs.PREFKEY_CELCIUS;
			UpdateEnabling();
			OnCommandRefresh(this, null);
		}

		async void OnCommandRefresh(object sender, EventArgs e)
		{
			m_pivot.SelectedIndex = PIVOT_DATA;

			await UpdateAgentAndTile();
		}

		private void SetupLocationPickerItem()
		{
			// NOTE: Add all list-picker options here first:
			m_locationPickerItem.addItem("LOCATION_DISABLED", AppResources.IDST_LOCATION_DISABLED);
			m_locationPickerItem.addItem("LOCATION_AUTO", AppResources.IDST_LOCATION_AUTO);
			m_locationPickerItem.addItem("LOCATION_MANUAL", AppResources.IDST_LOCATION_MANUAL);
		}

		/// <summary>
		/// Recomputes all control state from m_prefs, m_refreshing and m_latestResult; it does
		/// nothing while m_prefs is null and only assigns values, so repeated calls are harmless.
		/// </summary>
		private void UpdateEnabling()
		{
			if (m_prefs != null)
			{
				m_setupLockScreenButton.IsEnabled = m_prefs.LocationEnabled;

				{ // BEGIN dependent
					Visibility locationVisibility = (m_prefs.LocationEnabled ? Visibility.Visible : Visibility.Collapsed);

					m_explanationText.Visibility = locationVisibility;
					m_toastErrorsSwitchTitleText.Visibility = locationVisibility;
					m_toastErrorsSwitch.Visibility = locationVisibility;
					m_toastErrorsBlurbText.Visibility = locationVisibility;
				} // END dependent

				m_whenStopIgnoringLocationPickerSelectionChange = Environment.TickCount + 1000;

				// Set LOcation picker

				bool locationSelected = true;

				// Automatic takes priority when both location flags are set.
				if (m_prefs.PREFKEY_USE_MY_LOCATION)
					m_locationPickerItem.SelectedItemKey = "LOCATION_AUTO";
				else if (m_prefs.PREFKEY_USE_MANUAL_LOCATION)
					m_locationPickerItem.SelectedItemKey = "LOCATION_MANUAL";
				else
				{
					m_locationPickerItem.SelectedItemKey = "LOCATION_DISABLED";
					locationSelected = false;
				}

					if (locationSelected)
					{
						// The data page is present only when a location mode is chosen; the count
						// checks keep it from being inserted or removed twice.
						if (m_pivot.Items.Count == 1)
							m_pivot.Items.Insert(PIVOT_DATA, m_dataPivot);
					}
					else
					{
						if (m_pivot.Items.Count == 2)
							m_pivot.Items.Remove(m_dataPivot);
					}
				
				bool errorLogExists = ErrorLog.DoesLogExist();

				m_reportErrorButton.Content = errorLogExists ? AppResources.IDST_REPORT_ERROR : AppResources.IDST_FEEDBACK;
				m_reportErrorButton.Foreground = errorLogExists ? m_redBrush : m_foregroundBrush;

				m_unitsMenuButton.getButton().IconUri = new Uri(m_prefs.PREFKEY_CELCIUS ? "/Assets/celcius.png" : "/Assets/fahrenheit.png", UriKind.Relative);

				m_refreshMenuButton.setEnabled(!m_refreshing && m_prefs.LocationEnabled);

				{ // BEGIN: m_dataPivot
					m_dataPivot.IsEnabled = m_prefs.LocationEnabled;

					Visibility refreshingVisibility = (m_refreshing ? Visibility.Visible : Visibility.Collapsed);

					m_updatingProgressBar.Visibility = refreshingVisibility;
					m_updatingTextBlock.Visibility = refreshingVisibility;

					Visibility resultVisibility = (m_latestResult.IsValid() ? Visibility.Visible : Visibility.Collapsed);
					Visibility hasNormalizedFunnyResult = m_latestResult.IsNormalizedFunny() ? Visibility.Visible : Visibility.Collapsed;

					m_temperatureTextBlock.Visibility = resultVisibility;
					m_normalizedTemperatureTextBlock.Visibility = hasNormalizedFunnyResult;
					m_whyButton.Visibility = hasNormalizedFunnyResult;
					m_map.Visibility = resultVisibility;

					// Also true before the first result arrives, because m_latestResult starts as
					// Invalid.
					Visibility badResultVisibility = (!m_refreshing && !m_latestResult.IsValid()) ? Visibility.Visible : Visibility.Collapsed;

					m_failedTextBlock.Visibility = badResultVisibility;
					m_failedBlurbTextBlock.Visibility = badResultVisibility;
					m_reportErrorButton2.Visibility = badResultVisibility;
				} // END: m_dataPivot
			}
		}

		private void OnClickReportErrorButton(object sender, RoutedEventArgs e)
		{
			// A non-empty log picks the error report subject and an empty one the feedback
			// subject; the body holds the last saved response followed by the log.
			string errors = ErrorLog.Read();

			bool reportingFeedback = errors.Length > 0;

			Microsoft.Phone.Tasks.EmailComposeTask emailComposeTask = new Microsoft.Phone.Tasks.EmailComposeTask();

			emailComposeTask.To = AppResources.IDST_FLAG_SUPPORT_EMAIL_ADDRESS;
			emailComposeTask.Subject = reportingFeedback ? AppResources.IDST_EMAIL_LOCKTEMP_ERROR_REPORT : AppResources.IDST_EMAIL_LOCKTEMP_ERROR_FEEDBACK;
			emailComposeTask.Body = "";
			emailComposeTask.Body += "\n\n";
			emailComposeTask.Body += AppResources.IDST_EMAIL_LAST_RESPONSE_BELOW;
			emailComposeTask.Body += "\n\n";
			emailComposeTask.Body += m_prefs.PREFKEY_LAST_RESPONSE;
			emailComposeTask.Body += "\n";
			emailComposeTask.Body += errors;

			emailComposeTask.Show();

			// Cleared right after the compose task is shown, whether or not the mail is sent, so
			// the report button reverts to feedback on the next UpdateEnabling.
			ErrorLog.Clear();
		}

		private void OnClickWhyButton(object sender, RoutedEventArgs e)
		{
			MessageBox.Show(AppResources.IDST_NUMBER_EXPLANATION);
		}

		private void OnClickSetupLockScreenButton(object sender, RoutedEventArgs e)
		{
			LockTempUtility.SetupLockScreen(m_prefs);
		}

	} // end MainPage

} // end LockTemp
