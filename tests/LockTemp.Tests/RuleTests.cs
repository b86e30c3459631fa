/*
 * Tests the rules under the app's behaviour without going through its pages where possible.
 * TileUpdater runs directly against fixed answers from Answer, checking conversion, clamping to
 * 1–99, culture-independent parsing and how each failure is recorded. Further tests cover how
 * SharedPreferences instances share and save values, the map page's cancel and find-me behaviour
 * through the Phone, and the release notes, app bar, list picker, converters and version as
 * separate objects.
 */
using System;
using System.Globalization;
using System.IO.IsolatedStorage;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using TileUpdaterLibrary;
using Xunit;

namespace LockTemp.Tests
{
    /** the rules the app's behaviour rests on. */
    public class RuleTests : PhoneTest
    {
        /// <summary>
        /// Runs one update and blocks on it with Wait, so the result and everything it wrote exist
        /// before the test checks them.
        /// </summary>
        private static TileUpdater.Result Update(SharedPreferences prefs)
        {
            TileUpdater updater = new TileUpdater(prefs);
            updater.Update().Wait();
            return updater.LatestResult;
        }

        [Fact]
        public void TheCountIsClampedToOneToNinetyNineAndFahrenheitIsConverted()
        {
            // Manual(0) saves a map location so that the update has a place to ask about, and the
            // latitude doesn't matter once Answer fixes the reply.
            SharedPreferences prefs = Manual(0);
            prefs.PREFKEY_CELCIUS = false;
            Answer(200, "<current><temperature value=\"40.0\" unit=\"celsius\"/></current>");
            TileUpdater.Result hot = Update(prefs);
            // 40 °C in Fahrenheit is 40 × 1.8 + 32 = 104, which is above 99, so the lock screen
            // count is clamped to 99 and IsNormalizedFunny is expected to be true.
            Assert.Equal(104, hot.m_temperature);
            Assert.Equal(99, hot.m_normalizedTemperature);
            Assert.True(hot.IsNormalizedFunny());
            // The last line written must be the clamped count of 99.
            Assert.EndsWith("[lock screen] 99\n", Output.Replace("\r", ""));

            prefs.PREFKEY_CELCIUS = true;
            Answer(200, "<current><temperature value=\"-7.6\" unit=\"celsius\"/></current>");
            TileUpdater.Result cold = Update(prefs);
            // −7.6 °C rounds to −8 and is clamped up to 1.
            Assert.Equal(-8, cold.m_temperature);
            Assert.Equal(1, cold.m_normalizedTemperature);
        }

        [Fact]
        public void NumbersAreWrittenAndReadInTheInvariantCultureWhereverThePhoneIs()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // German formatting uses a comma as the decimal separator, so reading "-3.3" with the
            // current culture would go wrong. The server writes the invariant form regardless of
            // this setting.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                TileUpdater.Result result = Update(Manual(47.6));
                // Latitude 47.6 gives 30 − 33.32 = −3.32, which the server sends as "-3.3" and the
                // update rounds to −3.
                Assert.Equal(-3, result.m_temperature);
                Assert.Contains("value=\"-3.3\"", new SharedPreferences().PREFKEY_LAST_RESPONSE);
            }
            finally
            {
                // The culture is restored in finally, so a failed assertion cannot leave German
                // formatting for later tests.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void EachFailureIsLoggedAndClearsTheCount()
        {
            SharedPreferences prefs = Manual(10);
            // The body of a non-200 reply is expected to be kept as the last response.
            Answer(400, "lat and lon must be given as numbers");
            Assert.False(Update(prefs).IsValid());
            Assert.Equal("lat and lon must be given as numbers", prefs.PREFKEY_LAST_RESPONSE);

            // A 200 reply with no temperature element is still a failure, and it is logged.
            Answer(200, "<current/>");
            Assert.False(Update(prefs).IsValid());
            Assert.Contains("no temperature", ErrorLog.Read());

            // The one-shot listener has already closed after its single reply, so stopping the
            // server leaves nothing listening and the request is refused.
            m_weather.Dispose();
            Update(prefs);
            Assert.Contains("refused", prefs.PREFKEY_LAST_RESPONSE);

            // PhoneTest cleared the GPS position, so switching to "use my location" fails once the
            // one-second GPS timeout runs out.
            prefs.PREFKEY_USE_MANUAL_LOCATION = false;
            prefs.PREFKEY_USE_MY_LOCATION = true;
            Update(prefs);
            Assert.Contains("no GPS position", prefs.PREFKEY_LAST_RESPONSE);

            // Each of the four failures adds exactly one log line and one count of 0. With error
            // toasts never turned on, no toast appears.
            Assert.Equal(4, ErrorLog.Read().Split('\n', StringSplitOptions.RemoveEmptyEntries).Length);
            Assert.Equal(4, Count("[lock screen] 0"));
            Assert.Equal(0, Count("[toast]"));
        }

        [Fact]
        public void PreferencesAreSharedAtOnceAndKeptBySave()
        {
            SharedPreferences first = new SharedPreferences();
            // Defaults expected on empty storage: Celsius on and location disabled.
            Assert.True(first.PREFKEY_CELCIUS);
            Assert.False(first.LocationEnabled);
            first.PREFKEY_MANUAL_LOCATION_LON = -3.7;
            first.PREFKEY_USE_MANUAL_LOCATION = true;
            // A second instance sees the change before save, so unsaved values are shared between
            // instances.
            Assert.True(new SharedPreferences().LocationEnabled);
            first.save();
            // After save, unloading the settings forces the next instance to read the value back
            // from storage.
            IsolatedStorageSettings.Unload();
            Assert.Equal(-3.7, new SharedPreferences().PREFKEY_MANUAL_LOCATION_LON);
        }

        [Fact]
        public void ManualLocationCancelKeepsTheSettingsAndFindMeWaitsForTheGps()
        {
            Start();
            Do("tap m_locationPickerItem", "choose choose on a map", "menu find me");
            // With no GPS position yet, "find me" is expected to show as disabled.
            Assert.Contains("find me (disabled)", Do("show"));
            Do("location 12 34", "menu cancel");
            // Cancelling the map page must leave location disabled, even though the GPS now has a
            // position.
            Assert.False(new SharedPreferences().LocationEnabled);
            Do("tap m_locationPickerItem", "choose choose on a map");
            // Once the GPS has a position, "find me" centres the map on it with no progress bar
            // left showing.
            string shown = Do("menu find me", "show");
            Assert.Contains("Map m_map: centre 12, 34", shown);
            Assert.DoesNotContain("ProgressBar", shown);
        }

        [Fact]
        public void ReleaseNotesAreNewestFirst()
        {
            string notes = new ReleaseNotesAssembler().toString();
            Assert.StartsWith("2.00.000\n* ", notes);
            Assert.True(notes.IndexOf("1.09.000") < notes.IndexOf("1.08.000") && notes.IndexOf("1.02.000") < notes.IndexOf("1.00.000"));
            Assert.EndsWith("* Initial release.\n", notes);
        }

        [Fact]
        public void TheAppBarTakesLabelsFromResourcesAndHidesItems()
        {
            ApplicationBar bar = new ApplicationBar();
            bar.Buttons.Add(new ApplicationBarIconButton { Text = "IDST_MENUITEM_REFRESH" });
            bar.MenuItems.Add(new ApplicationBarMenuItem { Text = "IDST_MENUITEM_ABOUT" });
            bar.MenuItems.Add(new ApplicationBarMenuItem { Text = "DebugDump" });
            ApplicationBarEx barEx = new ApplicationBarEx(typeof(LockTemp.Resources.AppResources), bar);
            // A label given as a resource key is replaced by its text from AppResources.
            Assert.Equal("refresh", ((ApplicationBarIconButton)bar.Buttons[0]).Text);

            barEx.getItemByIdThrow("IDST_MENUITEM_ABOUT").setVisible(false);
            // With false, both the hidden item and DebugDump are gone; with true, only DebugDump
            // comes back.
            barEx.updateOnlyIfNecessary(false);
            Assert.Empty(bar.MenuItems);
            barEx.updateOnlyIfNecessary(true);
            Assert.Equal("DebugDump", ((ApplicationBarMenuItem)Assert.Single(bar.MenuItems)).Text);
            Assert.ThrowsAny<Exception>(() => barEx.getItemByIdThrow("IDST_MENUITEM_NONE"));
        }

        [Fact]
        public void TheListPickerItemSelectsAKeyGivenBeforeItsItems()
        {
            new Application();
            ListPickerItem item = new ListPickerItem();
            int changes = 0;
            item.SelectionChanged += (sender, e) => changes++;
            // A key set before any items leaves the selection empty until an item with that key is
            // added. That item is then selected, with exactly one SelectionChanged.
            item.SelectedItemKey = "B";
            item.addItem("A", "a");
            Assert.Equal("", item.SelectedItemKey);
            item.addItem("B", "b");
            Assert.Equal("B", item.SelectedItemKey);
            Assert.Equal(1, changes);
            item.Label = "Location";
            // The label is expected to be shown in lower case.
            Assert.Equal("location", ((TextBlock)item.FindName("m_label")).Text);
        }

        [Fact]
        public void TheConvertersChangeCase()
        {
            Assert.Equal("ABC", new StringToUpperConverter().Convert("aBc", typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Equal("abc", new StringToLowerConverter().Convert("aBc", typeof(string), null, CultureInfo.InvariantCulture));
            // Null converts to an empty string, not null.
            Assert.Equal("", new StringToLowerConverter().Convert(null, typeof(string), null, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void TheVersionComesFromTheAssembly()
        {
            // Version 2.0 is expected both as a number and in the "2.00.000" form.
            Assert.Equal(2.0f, AboutPage.GetCurrentVersion());
            Assert.Equal("2.00.000", AboutPage.GetCurrentHumanReadableVersion());
        }
    }
}
