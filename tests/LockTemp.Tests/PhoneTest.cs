/*
 * Gives each test a clean app world and a way to drive it and read its output. The constructor
 * wipes isolated storage and the in-memory settings, and resets the static GPS position, scheduled
 * actions and trial flag. It then starts a weather server on a free port and sends all console
 * output into m_output. Tests call Start, send commands with Do, and read the results through
 * Output, Count and WaitFor. Dispose waits for any running update, then restores the console and
 * stops the server. Because all this state is static and the console is global, the assembly
 * attribute runs the tests one at a time.
 */
using System;
using System.Device.Location;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Scheduler;
using PhoneHost;
using TileUpdaterLibrary;
using WeatherService;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LockTemp.Tests
{
    /** each test starts from cleared settings, error log, GPS and schedule, with the weather stand-in on a free port,
     * and reads what the stand-in phone writes. */
    public abstract class PhoneTest : IDisposable
    {
        private readonly TextWriter m_console = Console.Out;
        private readonly StringWriter m_output = new StringWriter();
        protected WeatherServer m_weather;
        protected Phone m_phone;

        protected PhoneTest()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                foreach (string file in store.GetFileNames())
                    store.DeleteFile(file);
            // The settings are unloaded after the files are deleted, so the next SharedPreferences
            // reads the empty store rather than values cached by the previous test.
            IsolatedStorageSettings.Unload();
            GeoCoordinateWatcher.s_position = null;
            ScheduledActionService.s_actions.Clear();
            LicenseInformation.s_trial = true;
            // A one-second GPS timeout keeps tests with no position set from waiting long for a
            // fix.
            TileUpdater.s_gpsTimeout = TimeSpan.FromSeconds(1);
            string url = "http://localhost:" + FreePort() + "/";
            m_weather = new WeatherServer(url);
            // The server's URL is published in LOCKTEMP_WEATHER_URL; Answer reads it back to
            // reopen a listener at the same address.
            Environment.SetEnvironmentVariable("LOCKTEMP_WEATHER_URL", url);
            // The Synchronized wrapper serialises writes from different threads into the one
            // StringWriter.
            Console.SetOut(TextWriter.Synchronized(m_output));
        }

        public void Dispose()
        {
            // Gives up after 100 × 100 ms = 10 seconds.
            for (int i = 0; i < 100 && App.isUpdating(); i++) Thread.Sleep(100); // the next test's app would not update
            Console.SetOut(m_console);
            m_weather.Dispose();
        }

        protected string Output { get { return m_output.ToString(); } }

        /** settings as a user left them, then the app started by the stand-in phone. */
        protected void Start(double manualLat = double.NaN)
        {
            if (!double.IsNaN(manualLat))
                Manual(manualLat);
            m_phone = new Phone();
            m_phone.Start();
        }

        /** the place a user picked on the map: (lat, 5). */
        protected static SharedPreferences Manual(double lat)
        {
            SharedPreferences prefs = new SharedPreferences();
            prefs.PREFKEY_USE_MANUAL_LOCATION = true;
            prefs.PREFKEY_MANUAL_LOCATION_LAT = lat;
            prefs.PREFKEY_MANUAL_LOCATION_LON = 5;
            return prefs;
        }

        /** commands a second apart where MainPage would ignore a quicker one. */
        protected string Do(params string[] commands)
        {
            // Only the text written during these commands is returned, cut from the output length
            // measured before the first command.
            int start = Output.Length;
            foreach (string command in commands)
            {
                if (command.StartsWith("choose")) Thread.Sleep(1100);
                m_phone.Do(command);
            }
            return Output.Substring(start);
        }

        protected string WaitFor(string text, int times = 1)
        {
            // Polls for up to 10 seconds until the text has appeared at least `times` times. On
            // failure, the assertion message includes the whole output.
            for (int i = 0; i < 100 && Count(text) < times; i++) Thread.Sleep(100);
            Assert.True(Count(text) >= times, "no " + text + " in:\n" + Output);
            return Output;
        }

        protected int Count(string text)
        {
            string output = Output;
            int count = 0;
            // Each search starts one character past the last match, so overlapping matches count.
            // Matching is by substring, so "[lock screen] 2" is also found inside "[lock screen]
            // 23".
            for (int at = output.IndexOf(text); at >= 0; at = output.IndexOf(text, at + 1)) count++;
            return count;
        }

        private static int FreePort()
        {
            // Port 0 lets the system pick an unused loopback port. The listener is stopped
            // straight away, so that only the number is kept.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /** a weather service that gives one fixed answer, in place of the stand-in. */
        protected void Answer(int status, string body)
        {
            // The weather server is stopped first, so that the one-shot listener can take over the
            // same URL.
            m_weather.Dispose();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(Environment.GetEnvironmentVariable("LOCKTEMP_WEATHER_URL"));
            listener.Start();
            Task.Run(async () =>
            {
                // Only one request is served. After it the listener closes, so any later request
                // finds nothing listening until Answer is called again.
                HttpListenerContext context = await listener.GetContextAsync();
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
                listener.Close();
            });
        }
    }
}
