// Stands in for the Windows Phone 8 phone: as its OS does, it reads the app's WMAppManifest.xml, creates the app's
// Application class, raises Launching and opens the first page; then it takes what its user does, one command a line
// from standard input, on the app's one UI thread (a SynchronizationContext that also runs the app's await continuations).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Device.Location;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Maps.Controls;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;

namespace PhoneHost
{
    public class Phone : SynchronizationContext
    {
        private readonly BlockingCollection<KeyValuePair<SendOrPostCallback, object>> m_queue = new BlockingCollection<KeyValuePair<SendOrPostCallback, object>>();
        private XElement m_agent;
        private bool m_closed;

        public Phone()
        {
            Thread ui = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (KeyValuePair<SendOrPostCallback, object> work in m_queue.GetConsumingEnumerable())
                {
                    try { work.Key(work.Value); }
                    catch (Exception e) { Crash(e); }
                }
            });
            ui.IsBackground = true;
            ui.Start();
        }

        public static void Main(string[] args)
        {
            Phone phone = new Phone();
            phone.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
                if (!phone.Do(line)) return;
            phone.Close();
        }

        public override void Post(SendOrPostCallback d, object state) { m_queue.Add(new KeyValuePair<SendOrPostCallback, object>(d, state)); }

        public override SynchronizationContext CreateCopy() { return this; }

        public void Start() { Wait(StartApp); }

        /** one command, as the user gives it; false once the app is closed. */
        public bool Do(string line)
        {
            if (!m_closed) Wait(() => Command(line));
            return !m_closed;
        }

        /** the end of input: the app is closed as the phone closes it. */
        public void Close()
        {
            if (!m_closed) Wait(() => { PhoneApplicationFrame.s_root.Close(); return null; });
            m_closed = true;
        }

        private void Wait(Func<Task> work)
        {
            TaskCompletionSource<Task> started = new TaskCompletionSource<Task>();
            Post(state =>
            {
                Task running = null;
                try { running = work(); }
                catch (Exception e) { Crash(e); }
                started.SetResult(running ?? Task.CompletedTask);
            }, null);
            started.Task.Result.Wait();
        }

        private static void Crash(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Console.WriteLine("[crash] " + e.GetType().Name + ": " + e.Message);
            // UnhandledException is raised but the app keeps running whatever its handlers do,
            // unlike the phone, which ends an app whose exception is left unhandled.
            if (Application.Current != null) Application.Current.RaiseUnhandledException();
        }

        private static void Say(string text) { Console.WriteLine("[phone] " + text); }

        private Task StartApp()
        {
            XDocument manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "WMAppManifest.xml"));
            string page = manifest.Descendants().First(e => e.Name.LocalName == "DefaultTask").Attribute("NavigationPage").Value;
            m_agent = manifest.Descendants().First(e => e.Name.LocalName == "BackgroundServiceAgent");
            Assembly app = Directory.GetFiles(AppContext.BaseDirectory, "*.dll").Select(Load).First(a => a != null && a.GetManifestResourceNames().Contains(page));
            Activator.CreateInstance(app.GetTypes().First(t => typeof(Application).IsAssignableFrom(t)));
            foreach (PhoneApplicationService service in Application.Current.ApplicationLifetimeObjects.OfType<PhoneApplicationService>())
                service.RaiseLaunching();
            PhoneApplicationFrame.s_root.Navigate(new Uri("/" + page, UriKind.Relative));
            Show();
            return null;
        }

        private static Assembly Load(string file)
        {
            try { return Assembly.LoadFrom(file); }
            catch (BadImageFormatException) { return null; }
        }

        private Task Command(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2);
            string argument = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "": break;
                case "show": Show(); break;
                case "tap": Tap(argument); break;
                case "menu": Menu(argument); break;
                case "choose": Choose(argument); break;
                case "toggle": Toggle(argument); break;
                case "pan": Pan(argument); break;
                case "location":
                    GeoCoordinate position = Coordinate(argument);
                    if (position != null) GeoCoordinateWatcher.SetPosition(position);
                    break;
                case "agent": return RunAgent();
                case "back":
                    if (PhoneApplicationFrame.s_root.CanGoBack) PhoneApplicationFrame.s_root.GoBack();
                    else { PhoneApplicationFrame.s_root.Close(); m_closed = true; Say("the app is closed"); }
                    break;
                default: Say("no such command: " + words[0] + " (show, tap, menu, choose, toggle, pan, location, agent, back)"); break;
            }
            return null;
        }

        private static PhoneApplicationPage Page { get { return (PhoneApplicationPage)PhoneApplicationFrame.s_root.Content; } }

        /** what the user sees: the page's elements that are not collapsed. */
        private static IEnumerable<object> Visible(object element)
        {
            UIElement ui = element as UIElement;
            if (ui != null && ui.Visibility == Visibility.Collapsed) yield break;
            yield return element;
            foreach (object child in LogicalTree.Children(element))
                foreach (object visible in Visible(child))
                    yield return visible;
        }

        private static T Named<T>(string name) where T : FrameworkElement
        {
            T element = Visible(Page).OfType<T>().FirstOrDefault(e => e.Name == name);
            if (element == null) Say("nothing named " + name + " on the page" + (typeof(T) == typeof(FrameworkElement) ? "" : " is a " + typeof(T).Name));
            return element;
        }

        private static void Show()
        {
            Console.WriteLine("== " + Page.GetType().Name);
            foreach (FrameworkElement element in Visible(Page).OfType<FrameworkElement>())
            {
                string text = Describe(element);
                if (!string.IsNullOrEmpty(text))
                    Console.WriteLine(element.GetType().Name + (element.Name != null ? " " + element.Name : "") + ": " + text.Replace("\n", "\\n"));
            }
            if (Page.ApplicationBar == null) return;
            foreach (ApplicationBarIconButton button in Page.ApplicationBar.Buttons)
                Console.WriteLine("AppBar button: " + button.Text + " [" + button.IconUri + "]" + (button.IsEnabled ? "" : " (disabled)"));
            foreach (ApplicationBarMenuItem item in Page.ApplicationBar.MenuItems)
                Console.WriteLine("AppBar menu: " + item.Text + (item.IsEnabled ? "" : " (disabled)"));
        }

        private static string Describe(FrameworkElement element)
        {
            if (element is TextBlock) return ((TextBlock)element).Text;
            if (element is ProgressBar) return "busy";
            if (element is ToggleSwitch) return ((ToggleSwitch)element).IsChecked == true ? "on" : "off";
            if (element is Pivot) return string.Join(" | ", ((Pivot)element).Items.OfType<PivotItem>().Select(item => item.Header));
            Button button = element as Button;
            if (button != null) return button.Content + (button.IsEnabled ? "" : " (disabled)") + Colour(button.Foreground);
            ListPicker picker = element as ListPicker;
            if (picker != null)
                return picker.SelectedItem + (picker.IsOpen ? " [open: " + string.Join(" | ", picker.Items) + "]" : "");
            Map map = element as Map;
            if (map != null)
                return string.Format(CultureInfo.InvariantCulture, "centre {0}, {1} zoom {2}", map.Center.Latitude, map.Center.Longitude, map.ZoomLevel)
                    + string.Concat(map.Layers.SelectMany(layer => layer).Select(overlay => string.Format(CultureInfo.InvariantCulture, ", marker {0}, {1}", overlay.GeoCoordinate.Latitude, overlay.GeoCoordinate.Longitude)));
            return null;
        }

        /** a colour other than the theme's foreground, by its name. */
        private static string Colour(Brush brush)
        {
            SolidColorBrush solid = brush as SolidColorBrush;
            SolidColorBrush theme = (SolidColorBrush)Application.Current.Resources["PhoneForegroundBrush"];
            if (solid == null || solid.Color.Equals(theme.Color)) return "";
            PropertyInfo named = typeof(Colors).GetProperties().FirstOrDefault(p => p.GetValue(null).Equals(solid.Color));
            return " (" + (named != null ? named.Name.ToLowerInvariant() : "coloured") + ")";
        }

        private static void Tap(string name)
        {
            FrameworkElement element = Named<FrameworkElement>(name);
            Button button = element as Button;
            if (button != null && !button.IsEnabled) Say(name + " is disabled");
            else if (button != null) button.RaiseClick();
            else if (element != null) element.RaiseTap();
        }

        private static void Menu(string label)
        {
            ApplicationBarMenuItem item = Page.ApplicationBar == null ? null : Page.ApplicationBar.Buttons.Cast<ApplicationBarMenuItem>()
                .Concat(Page.ApplicationBar.MenuItems.Cast<ApplicationBarMenuItem>()).FirstOrDefault(i => i.Text == label);
            if (item == null) Say("no app bar item " + label);
            else if (!item.IsEnabled) Say(label + " is disabled");
            else item.RaiseClick();
        }

        private static void Choose(string label)
        {
            ListPicker picker = Visible(Page).OfType<ListPicker>().FirstOrDefault(p => p.IsOpen);
            object item = picker == null ? null : picker.Items.FirstOrDefault(i => i.ToString() == label);
            if (item == null)
            {
                Say(picker == null ? "no list is open" : "no choice " + label);
                return;
            }
            picker.IsOpen = false;
            picker.SelectedItem = item;
        }

        private static void Toggle(string name)
        {
            ToggleSwitch toggle = Named<ToggleSwitch>(name);
            if (toggle != null) toggle.IsChecked = toggle.IsChecked != true;
        }

        private static void Pan(string argument)
        {
            Map map = Visible(Page).OfType<Map>().FirstOrDefault();
            GeoCoordinate centre = Coordinate(argument);
            if (map == null) Say("no map on the page");
            else if (centre != null) map.Center = centre;
        }

        private static GeoCoordinate Coordinate(string argument)
        {
            string[] parts = argument.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            double latitude, longitude;
            if (parts.Length == 2 && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out latitude)
                && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out longitude))
                return new GeoCoordinate(latitude, longitude);
            Say("expected LAT LON, got: " + argument);
            return null;
        }

        /** runs the manifest's background agent now, as the phone does every 30 minutes, if its task is scheduled. */
        private Task RunAgent()
        {
            // The agent runs only when the agent command asks, where the phone runs a scheduled
            // periodic agent on its own timetable.
            ScheduledTask task = ScheduledActionService.Find(m_agent.Attribute("Name").Value) as ScheduledTask;
            if (task == null)
            {
                Say("the background agent is not scheduled");
                return null;
            }
            Type type = Assembly.Load(m_agent.Attribute("Source").Value).GetType(m_agent.Attribute("Type").Value, true);
            // The agent runs in the app's own process and on its UI thread, unlike the phone,
            // which runs background agents in a process of their own apart from the app.
            return ((ScheduledTaskAgent)Activator.CreateInstance(type)).Run(task);
        }
    }
}
