/*
 * Update takes the coordinates from the manual-location settings or from a GPS fix, asks the
 * weather service for the temperature there, converts it to Fahrenheit when the Celsius setting is
 * off, and clamps it into the tile's count range. The service address comes from the
 * LOCKTEMP_WEATHER_URL environment variable, else the local default. Any exception along that
 * chain lands in one catch, which resets LatestResult, logs the message and may show a toast. The
 * tile is written afterwards in both cases.
 */
using System;
using System.Device.Location;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.Phone.Shell;

namespace TileUpdaterLibrary
{
    /** fetches the temperature where the phone is (or at the place the user picked) and shows it as the count
     * of the app's primary tile, which the lock screen shows. */
    public class TileUpdater
    {
        public class Result
        {
            /// <summary>
            /// Has a null m_location, so IsValid and IsNormalizedFunny are false for it.
            /// </summary>
            public static readonly Result Invalid = new Result();

            public int m_temperature;
            public int m_normalizedTemperature;
            public GeoCoordinate m_location;

            public bool IsValid()
            {
                return m_location != null;
            }

            /** the lock screen shows the count 1..99 only, so the temperature shows as another number. */
            public bool IsNormalizedFunny()
            {
                return IsValid() && m_temperature != m_normalizedTemperature;
            }
        }

        private const int MIN_COUNT = 1;
        private const int MAX_COUNT = 99;
        private const string DEFAULT_SERVICE_URL = "http://localhost:5080/";

        internal static TimeSpan s_gpsTimeout = TimeSpan.FromSeconds(30);

        private SharedPreferences m_prefs;

        public TileUpdater(SharedPreferences prefs)
        {
            m_prefs = prefs;
            LatestResult = Result.Invalid;
        }

        public Result LatestResult { get; private set; }

        public async Task Update()
        {
            string body = null;
            // Stays 0 on any failure, and a tile count of 0 hides the number; a success always
            // gives at least MIN_COUNT.
            int count = 0;
            try
            {
                Result result = new Result();
                result.m_location = m_prefs.PREFKEY_USE_MANUAL_LOCATION
                    ? new GeoCoordinate(m_prefs.PREFKEY_MANUAL_LOCATION_LAT, m_prefs.PREFKEY_MANUAL_LOCATION_LON)
                    : await GetPhonePosition();

                // Invariant culture keeps '.' as the decimal separator whatever the phone's
                // culture: 52.5 and 13.4 give ?lat=52.5&lon=13.4, appended to the base address as
                // it stands.
                string url = String.Format(CultureInfo.InvariantCulture, "{0}?lat={1}&lon={2}",
                    Environment.GetEnvironmentVariable("LOCKTEMP_WEATHER_URL") ?? DEFAULT_SERVICE_URL,
                    result.m_location.Latitude, result.m_location.Longitude);
                using (HttpClient client = new HttpClient())
                using (HttpResponseMessage response = await client.GetAsync(url))
                {
                    body = await response.Content.ReadAsStringAsync();
                    // Saved before the status check, so an error page is kept as the last response
                    // too.
                    m_prefs.PREFKEY_LAST_RESPONSE = body;
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw new WebException("the weather service answered " + (int)response.StatusCode + ": " + body);
                }

                // The first temperature element at any depth, without a namespace; its value
                // attribute holds the number.
                XElement temperature = XDocument.Parse(body).Descendants("temperature").FirstOrDefault();
                if (temperature == null || temperature.Attribute("value") == null)
                    throw new FormatException("no temperature in the weather service's answer");
                double degrees = double.Parse(temperature.Attribute("value").Value, CultureInfo.InvariantCulture);
                if (!m_prefs.PREFKEY_CELCIUS)
                    degrees = degrees * 9 / 5 + 32;

                // Math.Round rounds halves to even: 2.5 gives 2, 3.5 gives 4.
                result.m_temperature = (int)Math.Round(degrees);
                // For example, -3 and 0 become 1, 104 becomes 99, and 20 stays 20.
                result.m_normalizedTemperature = Math.Min(MAX_COUNT, Math.Max(MIN_COUNT, result.m_temperature));
                count = result.m_normalizedTemperature;
                LatestResult = result;
            }
            catch (Exception e)
            {
                LatestResult = Result.Invalid;
                ErrorLog.Write(e.Message);
                // A null body means the failure came before the service answered (no GPS fix in
                // time, or a network error), so the message takes the last response's place.
                if (body == null)
                    m_prefs.PREFKEY_LAST_RESPONSE = e.Message;
                if (m_prefs.PREFKEY_TOAST_ERRORS)
                {
                    ShellToast toast = new ShellToast();
                    toast.Content = m_prefs.PREFKEY_ERROR_TOAST;
                    toast.Show();
                }
            }

            StandardTileData tileData = new StandardTileData();
            tileData.Count = count;
            // This is outside the try, so an exception here reaches the caller of Update.
            ShellTile.ActiveTiles.First().Update(tileData);
        }

        /** the phone's position: the first one its GPS reports, or a failure when none comes in time. */
        private static Task<GeoCoordinate> GetPhonePosition()
        {
            TaskCompletionSource<GeoCoordinate> position = new TaskCompletionSource<GeoCoordinate>();
            GeoCoordinateWatcher watcher = new GeoCoordinateWatcher(GeoPositionAccuracy.High);
            watcher.PositionChanged += (sender, e) =>
            {
                watcher.Stop();
                // TrySet lets only the first of the fix and the timeout complete the task; the
                // later call then has no effect.
                position.TrySetResult(e.Position.Location);
            };
            watcher.Start();
            Task.Delay(s_gpsTimeout).ContinueWith(delay =>
            {
                watcher.Stop();
                position.TrySetException(new TimeoutException("no GPS position within " + s_gpsTimeout.TotalSeconds + " s"));
            });
            return position.Task;
        }
    }
}
