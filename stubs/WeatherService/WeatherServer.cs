// Stands in for the weather service LockTemp asks for the temperature: GET /?lat=47.6&lon=-122.3 answers
// <current><temperature value="-3.3" unit="celsius"/></current>, the value computed from the latitude.
using System;
using System.Globalization;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace WeatherService
{
    public class WeatherServer : IDisposable
    {
        public const string DEFAULT_PREFIX = "http://localhost:5080/";
        private readonly HttpListener m_listener = new HttpListener();

        public WeatherServer(string prefix)
        {
            m_listener.Prefixes.Add(prefix);
            m_listener.Start();
            Task.Run(Serve);
        }

        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : DEFAULT_PREFIX;
            using (new WeatherServer(prefix))
            {
                Console.WriteLine("weather stand-in listening at " + prefix);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        // 30 °C at the equator, 0.7 ° less for each degree of latitude, so the far north is below zero.
        private static string Answer(string lat, string lon, out int status)
        {
            double latitude, longitude;
            if (!double.TryParse(lat, NumberStyles.Float, CultureInfo.InvariantCulture, out latitude)
                || !double.TryParse(lon, NumberStyles.Float, CultureInfo.InvariantCulture, out longitude))
            {
                status = 400;
                return "lat and lon must be given as numbers";
            }
            status = 200;
            string value = (30 - 0.7 * Math.Abs(latitude)).ToString("0.0", CultureInfo.InvariantCulture);
            return "<current><temperature value=\"" + value + "\" unit=\"celsius\"/></current>";
        }

        private async Task Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await m_listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                int status;
                byte[] body = Encoding.UTF8.GetBytes(Answer(context.Request.QueryString["lat"], context.Request.QueryString["lon"], out status));
                context.Response.StatusCode = status;
                context.Response.ContentType = status == 200 ? "text/xml" : "text/plain";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            m_listener.Close();
        }
    }
}
