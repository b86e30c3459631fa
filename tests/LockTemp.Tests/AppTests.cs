/*
 * Drives the whole app through Phone commands such as tap, choose, menu and show, and checks the
 * text the phone writes to the console. Each test begins from the clean state PhoneTest sets up.
 * Many tests call Start(lat), which saves a map location before the app starts, and then wait for
 * the lock screen count. The weather server answers 30 − 0.7 × |latitude| °C, so latitude 10 gives
 * 23 and latitude 70 gives −19, which the lock screen shows as 1.
 */
using System;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Scheduler;
using System.IO.IsolatedStorage;
using TileUpdaterLibrary;
using Xunit;

namespace LockTemp.Tests
{
    /** each thing the app does, driven through the stand-in phone as a user drives the app. */
    public class AppTests : PhoneTest
    {
        /// <summary>
        /// Name under which the tests look the background agent up in ScheduledActionService, to
        /// see whether the app has scheduled it.
        /// </summary>
        private const string AGENT = "LiveTileScheduledTaskAgent";

        [Fact]
        public void StartShowsOnlySettingsWithLocationDisabled()
        {
            Start();
            // "\r" is removed so that the "\n"-joined expectation matches whatever line ending the
            // console writes. A fresh start is expected to show only the settings pivot, with
            // location disabled.
            Assert.Contains("== MainPage\nPivot m_pivot: settings\nListPicker m_picker: disabled\n", Output.Replace("\r", ""));
            Do("tap m_locationPickerItem");
            Assert.Contains("ListPicker m_picker: disabled [open: disabled | use my location | choose on a map]", Do("show"));
        }

        [Fact]
        public void AutomaticLocationFetchesTheTemperatureThere()
        {
            Start();
            // The GPS is given latitude 10 before "use my location" is chosen, so 30 − 0.7 × 10 =
            // 23 is the count to wait for.
            Do("location 10 20", "tap m_locationPickerItem", "choose use my location");
            WaitFor("[lock screen] 23");
            string shown = Do("show");
            Assert.Contains("Pivot m_pivot: data | settings", shown);
            Assert.Contains("The temperature is 23°.", shown);
            Assert.Contains("[launch] ms-settings-lock:", Output);
            Assert.True(new SharedPreferences().PREFKEY_USE_MY_LOCATION);
            Assert.NotNull(ScheduledActionService.Find(AGENT));
            // Turning location off and back on must not open the lock screen settings a second
            // time: the launch line still appears once.
            Do("tap m_locationPickerItem", "choose disabled", "tap m_locationPickerItem", "choose use my location");
            Assert.Equal(1, Count("[launch] ms-settings-lock:"));
        }

        [Fact]
        public void ManualLocationSavesTheMapCentre()
        {
            Start();
            Do("tap m_locationPickerItem", "choose choose on a map");
            Assert.Contains("Move the map", Do("show"));
            // Panning to latitude 40.5 gives about 30 − 28.35 = 1.65 °C, so the lock screen is
            // expected to show 2.
            Do("pan 40.5 -3.7", "menu ok");
            WaitFor("[lock screen] 2");
            Assert.Contains("marker 40.5, -3.7", Do("show"));
            Assert.Equal(40.5, new SharedPreferences().PREFKEY_MANUAL_LOCATION_LAT);
        }

        [Fact]
        public void DisablingLocationRemovesDataAndUnschedulesTheAgent()
        {
            // The manual location at latitude 10 is saved before the app starts, so an update to
            // 23 runs without any taps.
            Start(10);
            WaitFor("[lock screen] 23");
            Do("tap m_locationPickerItem", "choose disabled");
            Assert.Contains("Pivot m_pivot: settings\n", Do("show"));
            Assert.Null(ScheduledActionService.Find(AGENT));
            // The "agent" command reports on the scheduled agent, which must be gone after
            // disabling.
            Assert.Contains("not scheduled", Do("agent"));
        }

        [Fact]
        public void RefreshShowsTheMapAndWhatTheLockScreenShows()
        {
            // Latitude 70 gives −19 °C, below the lock screen's range, so the count is 1.
            Start(70);
            WaitFor("[lock screen] 1");
            Do("menu refresh");
            // Waiting for a second "[lock screen] 1" makes sure the refresh's own update has
            // finished, not just the one from startup.
            WaitFor("[lock screen] 1", 2);
            string shown = Do("show");
            Assert.Contains("The temperature is -19°.", shown);
            Assert.Contains("The lock screen will show it as 1.", shown);
            Assert.Contains("Button m_whyButton: why?", shown);
            // The map centre and marker come from the saved location, (70, 5), where 5 is the
            // longitude Manual always saves.
            Assert.Contains("Map m_map: centre 70, 5 zoom 15, marker 70, 5", shown);
        }

        [Fact]
        public void WhyExplainsTheOneToNinetyNineRule()
        {
            Start(70);
            WaitFor("[lock screen] 1");
            Assert.Contains("[message] The lock screen shows only the numbers 1 to 99", Do("tap m_whyButton"));
        }

        [Fact]
        public void UnitsSwitchesToFahrenheit()
        {
            // 23 °C is 23 × 1.8 + 32 = 73.4 °F, so the count switches to 73 after "menu units".
            Start(10);
            WaitFor("[lock screen] 23");
            Do("menu units");
            WaitFor("[lock screen] 73");
            Assert.Contains("units [/Assets/fahrenheit.png]", Do("show"));
            Assert.False(new SharedPreferences().PREFKEY_CELCIUS);
        }

        [Fact]
        public void AFailedUpdateIsShownAndLogged()
        {
            // The weather server is stopped before the app starts, so the first update fails, the
            // count is 0 and an error is written to the log.
            m_weather.Dispose();
            Start(10);
            WaitFor("[lock screen] 0");
            string shown = Do("show");
            Assert.Contains("TextBlock m_failedTextBlock: Failed to get the temperature.", shown);
            Assert.Contains("Button m_reportErrorButton2: report error", shown);
            Assert.Contains("Button m_reportErrorButton: report error (red)", shown);
            Assert.NotEqual("", ErrorLog.Read());
        }

        [Fact]
        public void ReportErrorMailsTheLastResponseAndTheLogThenClearsIt()
        {
            // A tap on the red button right after a successful update is expected to open a
            // feedback mail, not an error report.
            Assert.Contains("subject LockTemp feedback", StartAndTap("m_reportErrorButton"));
            m_weather.Dispose();
            Do("menu refresh");
            WaitFor("[lock screen] 0");
            // The log's newlines are escaped to "\\n" so that the log can be found inside the
            // single line the phone prints for the mail body.
            string logged = ErrorLog.Read().Replace("\n", "\\n");
            string mail = Do("tap m_reportErrorButton2");
            Assert.Contains("[email] to support@example.com subject LockTemp error report body ", mail);
            Assert.Contains(logged, mail);
            // Sending the report is expected to delete the error log.
            Assert.False(ErrorLog.DoesLogExist());
        }

        [Fact]
        public void NotifyAboutErrorsMakesTheAgentToastAFailure()
        {
            Start(10);
            WaitFor("[lock screen] 23");
            // The toast switch is turned on while updates still work; the server is stopped
            // afterwards, so the agent run that follows fails and must toast.
            Do("toggle m_toastErrorsSwitch");
            Assert.True(new SharedPreferences().PREFKEY_TOAST_ERRORS);
            m_weather.Dispose();
            Assert.Contains("[toast] LockTemp could not update the temperature.", Do("agent"));
        }

        [Fact]
        public void SetUpLockScreenShowsHowAndOpensTheSettings()
        {
            string shown = StartAndTap("m_setupLockScreenButton");
            Assert.Contains("[message] To show the temperature on the lock screen", shown);
            Assert.Contains("[launch] ms-settings-lock:", shown);
        }

        [Fact]
        public void PurchaseInTrialOnlyAndCueBrainOpenTheStore()
        {
            Start();
            Assert.Contains("[store] this app", Do("menu purchase"));
            Assert.Contains("[store] 00000000-0000-0000-0000-000000000000", Do("menu CueBrain"));
            // Clearing the trial flag and starting a new Phone rebuilds the main page, which then
            // must not offer purchase.
            LicenseInformation.s_trial = false;
            Start();
            Assert.DoesNotContain("purchase", Do("show"));
        }

        [Fact]
        public void AboutShowsVersionNotesAndLinks()
        {
            Start();
            string shown = Do("menu about", "show");
            Assert.Contains("TextBlock m_versionStatic: LockTemp 2.00.000", shown);
            Assert.Contains("© Example Company " + DateTime.Now.Year, shown);
            // The release notes are checked to list the newest version first.
            Assert.True(shown.IndexOf("2.00.000\\n*") < shown.IndexOf("1.00.000\\n*"));
            Assert.Contains("[browser] http://www.example.com/", Do("tap m_visitHomePageButton"));
            Assert.Contains("[message] LockTemp sends only", Do("tap m_privacyPolicyButton"));
            Assert.Contains("== MainPage", Do("back", "show"));
        }

        [Fact]
        public void TheAgentRefreshesTheCountFromTheSavedSettings()
        {
            Start(10);
            WaitFor("[lock screen] 23");
            // Only the saved latitude changes, to 0, after the app has updated. The agent run must
            // read the saved settings again and show 30 − 0.7 × 0 = 30.
            new SharedPreferences().PREFKEY_MANUAL_LOCATION_LAT = 0;
            Assert.Contains("[lock screen] 30", Do("agent"));
        }

        [Fact]
        public void SettingsLastAcrossARestart()
        {
            Start(10);
            WaitFor("[lock screen] 23");
            // After the toggle and "back", a second update to 23 is waited for. The test then
            // unloads the in-memory settings, so the restarted app can see only what was saved to
            // storage.
            Do("toggle m_toastErrorsSwitch", "back");
            WaitFor("[lock screen] 23", 2);
            IsolatedStorageSettings.Unload();
            // No latitude is passed here, so any location the app shows can only come from
            // storage.
            Start();
            string shown = Do("show");
            Assert.Contains("ToggleSwitch m_toastErrorsSwitch: on", shown);
            Assert.Contains("ListPicker m_picker: choose on a map", shown);
        }

        /// <summary>
        /// Waits for the first update to 23 before tapping, so the button acts on a finished
        /// update.
        /// </summary>
        private string StartAndTap(string button)
        {
            Start(10);
            WaitFor("[lock screen] 23");
            return Do("tap " + button);
        }
    }
}
