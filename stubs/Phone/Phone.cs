// Stands in for the Windows Phone 8 platform: Microsoft.Phone (pages, frame, toolkit controls, app bar, tiles,
// toasts, maps, tasks, scheduler, licence), the location API, the application settings and the launcher.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Microsoft.Phone
{
    // What the phone shows outside the page: one line on standard output.
    internal static class PhoneOutput
    {
        internal static void Say(string kind, string text)
        {
            Console.WriteLine("[" + kind + "] " + (text ?? "").Replace("\r", "").Replace("\n", "\\n"));
        }
    }
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : UserControl
    {
        internal Uri m_source;

        public Shell.IApplicationBar ApplicationBar { get; set; }
        public NavigationService NavigationService { get; internal set; }

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e) { }
        protected internal virtual void OnNavigatedFrom(NavigationEventArgs e) { }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        internal static PhoneApplicationFrame s_root;
        private readonly Stack<PhoneApplicationPage> m_backStack = new Stack<PhoneApplicationPage>();
        private readonly NavigationService m_service;

        public PhoneApplicationFrame()
        {
            s_root = this;
            m_service = new NavigationService(this);
        }

        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        public bool CanGoBack { get { return m_backStack.Count > 0; } }

        /// <summary>
        /// The page is created and shown before Navigate returns, unlike the phone's frame, which
        /// navigates asynchronously; if the page can't be created, NavigationFailed is raised and
        /// the exception is thrown again.
        /// </summary>
        public bool Navigate(Uri source)
        {
            PhoneApplicationPage page;
            try
            {
                page = (PhoneApplicationPage)XamlLoader.CreateComponent(Application.Current.GetType().Assembly, source);
            }
            catch (Exception e)
            {
                if (NavigationFailed != null) NavigationFailed(this, new NavigationFailedEventArgs(source, e));
                throw;
            }
            page.m_source = source;
            PhoneApplicationPage old = Content as PhoneApplicationPage;
            if (old != null) m_backStack.Push(old);
            Show(old, page, NavigationMode.New);
            return true;
        }

        public void GoBack()
        {
            Show(Content as PhoneApplicationPage, m_backStack.Pop(), NavigationMode.Back);
        }

        public JournalEntry RemoveBackEntry()
        {
            if (m_backStack.Count == 0) return null;
            return new JournalEntry(m_backStack.Pop().m_source);
        }

        private void Show(PhoneApplicationPage old, PhoneApplicationPage page, NavigationMode mode)
        {
            NavigationEventArgs e = new NavigationEventArgs(page, page.m_source, mode);
            if (old != null) old.OnNavigatedFrom(e);
            Content = page;
            page.NavigationService = m_service;
            page.OnNavigatedTo(e);
            if (Navigated != null) Navigated(this, e);
            foreach (FrameworkElement element in LogicalTree.Descendants(page).OfType<FrameworkElement>())
                element.RaiseLoaded();
        }

        // The app is closed (back from its first page, or the phone's input ended): the page is left,
        // Closing is raised and the settings are saved, as the phone does.
        internal void Close()
        {
            PhoneApplicationPage page = Content as PhoneApplicationPage;
            if (page != null) page.OnNavigatedFrom(new NavigationEventArgs(null, new Uri("app://external/"), NavigationMode.Back));
            Content = null;
            Shell.PhoneApplicationService.Current.RaiseClosing();
            IsolatedStorageSettings.ApplicationSettings.Save();
        }
    }

    public class Pivot : Control
    {
        public object Title { get; set; }
        public List<object> Items { get; } = new List<object>();
        public int SelectedIndex { get; set; }
    }

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }
    }

    public class ListPicker : Control
    {
        private object m_selectedItem;
        private IEnumerable m_itemsSource;

        /** as an items control: the items are read when the source is set, and again only when it notifies a change. */
        public IEnumerable ItemsSource
        {
            get { return m_itemsSource; }
            set
            {
                m_itemsSource = value;
                Items = value.Cast<object>().ToList();
                INotifyCollectionChanged notifying = value as INotifyCollectionChanged;
                if (notifying != null) notifying.CollectionChanged += (sender, e) => Items = m_itemsSource.Cast<object>().ToList();
            }
        }
        internal List<object> Items { get; private set; } = new List<object>();
        public event SelectionChangedEventHandler SelectionChanged;
        internal bool IsOpen { get; set; }

        public object SelectedItem
        {
            get { return m_selectedItem; }
            set
            {
                if (value != null && !Items.Contains(value)) throw new InvalidOperationException("The selected item is not one of the picker's items.");
                object old = m_selectedItem;
                m_selectedItem = value;
                if (!Equals(old, value) && SelectionChanged != null)
                    SelectionChanged(this, new SelectionChangedEventArgs(new List<object> { old }, new List<object> { value }));
            }
        }

        public bool Open() { IsOpen = true; return true; }
    }

    public class ToggleSwitch : ContentControl
    {
        private bool? m_isChecked = false;

        public event EventHandler<RoutedEventArgs> Checked;
        public event EventHandler<RoutedEventArgs> Unchecked;

        public bool? IsChecked
        {
            get { return m_isChecked; }
            set
            {
                if (m_isChecked == value) return;
                m_isChecked = value;
                // A null value raises Unchecked in this stub, unlike the toolkit's ToggleSwitch,
                // which raises its Indeterminate event for null.
                EventHandler<RoutedEventArgs> handler = value == true ? Checked : Unchecked;
                if (handler != null) handler(this, new RoutedEventArgs());
            }
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public interface IApplicationBar
    {
        IList Buttons { get; }
        IList MenuItems { get; }
    }

    public class ApplicationBar : IApplicationBar
    {
        public IList Buttons { get; } = new List<object>();
        public IList MenuItems { get; } = new List<object>();
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }
        public bool IsEnabled { get; set; } = true;
        public event EventHandler Click;

        internal void RaiseClick() { if (Click != null) Click(this, EventArgs.Empty); }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public Uri IconUri { get; set; }
    }

    public enum IdleDetectionMode { Enabled, Disabled }

    public class LaunchingEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }

    public class PhoneApplicationService
    {
        public PhoneApplicationService() { Current = this; }

        public static PhoneApplicationService Current { get; private set; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ClosingEventArgs> Closing;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;

        internal void RaiseLaunching() { if (Launching != null) Launching(this, new LaunchingEventArgs()); }
        internal void RaiseClosing() { if (Closing != null) Closing(this, new ClosingEventArgs()); }
    }

    public class ShellTileData { }

    public class StandardTileData : ShellTileData
    {
        public int? Count { get; set; }
    }

    // The app's primary tile; its count is what the lock screen shows (0 = nothing).
    public class ShellTile
    {
        private static readonly ShellTile[] s_tiles = { new ShellTile() };

        public static IEnumerable<ShellTile> ActiveTiles { get { return s_tiles; } }

        /// <summary>
        /// Only the Count of a StandardTileData is shown, as one output line; titles, images and
        /// other tile data are ignored, where the phone redraws the tile with them.
        /// </summary>
        public void Update(ShellTileData data)
        {
            StandardTileData standard = data as StandardTileData;
            if (standard != null && standard.Count.HasValue)
                PhoneOutput.Say("lock screen", standard.Count.Value.ToString());
        }
    }

    public class ShellToast
    {
        public string Title { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// Only Content is written out and Title is ignored, though the phone shows both on the
        /// toast.
        /// </summary>
        public void Show() { PhoneOutput.Say("toast", Content); }
    }
}

namespace Microsoft.Phone.Maps
{
    public class MapsApplicationContext
    {
        public string ApplicationId { get; set; }
        public string AuthenticationToken { get; set; }
    }

    public static class MapsSettings
    {
        public static MapsApplicationContext ApplicationContext { get; } = new MapsApplicationContext();
    }
}

namespace Microsoft.Phone.Maps.Controls
{
    using System.Device.Location;

    public enum MapAnimationKind { None, Linear, Parabolic }

    public enum MapCartographicMode { Road, Aerial, Hybrid, Terrain }

    public class MapOverlay
    {
        public object Content { get; set; }
        public Point PositionOrigin { get; set; }
        public GeoCoordinate GeoCoordinate { get; set; }
    }

    public class MapLayer : List<MapOverlay> { }

    public class Map : Control
    {
        public GeoCoordinate Center { get; set; } = new GeoCoordinate(0, 0);
        public double ZoomLevel { get; set; } = 1;
        public MapCartographicMode CartographicMode { get; set; }
        public List<MapLayer> Layers { get; } = new List<MapLayer>();

        /// <summary>
        /// The animation kind is ignored and the view changes at once, unlike the phone's map,
        /// which animates to the new view.
        /// </summary>
        public void SetView(GeoCoordinate center, double zoomLevel, MapAnimationKind animationKind)
        {
            Center = center;
            ZoomLevel = zoomLevel;
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    public class EmailComposeTask
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public void Show() { PhoneOutput.Say("email", "to " + To + " subject " + Subject + " body " + Body); }
    }

    public class WebBrowserTask
    {
        public Uri Uri { get; set; }
        public void Show() { PhoneOutput.Say("browser", Uri.ToString()); }
    }

    public class MarketplaceDetailTask
    {
        public string ContentIdentifier { get; set; }
        public void Show() { PhoneOutput.Say("store", ContentIdentifier ?? "this app"); }
    }
}

namespace Microsoft.Phone.Scheduler
{
    public class ScheduledAction
    {
        protected ScheduledAction(string name) { Name = name; }
        public string Name { get; private set; }
    }

    public class ScheduledTask : ScheduledAction
    {
        protected ScheduledTask(string name) : base(name) { }
        public string Description { get; set; }
    }

    public class PeriodicTask : ScheduledTask
    {
        public PeriodicTask(string name) : base(name) { }
    }

    public static class ScheduledActionService
    {
        internal static readonly Dictionary<string, ScheduledAction> s_actions = new Dictionary<string, ScheduledAction>();

        public static ScheduledAction Find(string name)
        {
            ScheduledAction action;
            return s_actions.TryGetValue(name, out action) ? action : null;
        }

        public static void Add(ScheduledAction action)
        {
            // There is no check that a PeriodicTask has a Description, which the phone's
            // ScheduledActionService requires before it adds one.
            if (s_actions.ContainsKey(action.Name)) throw new InvalidOperationException(action.Name + " is already scheduled");
            s_actions.Add(action.Name, action);
        }

        public static void Remove(string name)
        {
            if (!s_actions.Remove(name)) throw new InvalidOperationException(name + " is not scheduled");
        }
    }

    public abstract class BackgroundAgent
    {
        private TaskCompletionSource<bool> m_completion = new TaskCompletionSource<bool>();

        protected void NotifyComplete() { m_completion.TrySetResult(true); }

        internal Task Completion { get { return m_completion.Task; } }
    }

    public abstract class ScheduledTaskAgent : BackgroundAgent
    {
        protected abstract void OnInvoke(ScheduledTask task);

        // The phone runs the agent of a scheduled task; the run ends at NotifyComplete().
        internal Task Run(ScheduledTask task)
        {
            OnInvoke(task);
            return Completion;
        }
    }
}

namespace Microsoft.Phone.Marketplace
{
    public class LicenseInformation
    {
        // Unpaid, as the store answers for a trial; only a test's own call may change it.
        internal static bool s_trial = true;

        public bool IsTrial() { return s_trial; }
    }
}

namespace Microsoft.Phone.Info
{
    public static class DeviceExtendedProperties
    {
        // The stand-in phone reports no extended properties.
        public static object GetValue(string propertyName) { throw new ArgumentOutOfRangeException(propertyName); }
    }
}

namespace System.Device.Location
{
    public class GeoCoordinate
    {
        /// <summary>
        /// Any latitude and longitude are accepted here, unlike the platform's GeoCoordinate, which
        /// throws ArgumentOutOfRangeException for values outside -90 to 90 and -180 to 180.
        /// </summary>
        public GeoCoordinate(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public enum GeoPositionAccuracy { Default, High }

    public class GeoPosition<T>
    {
        public GeoPosition(DateTimeOffset timestamp, T position) { Timestamp = timestamp; Location = position; }
        public DateTimeOffset Timestamp { get; private set; }
        public T Location { get; private set; }
    }

    public class GeoPositionChangedEventArgs<T> : EventArgs
    {
        public GeoPositionChangedEventArgs(GeoPosition<T> position) { Position = position; }
        public GeoPosition<T> Position { get; private set; }
    }

    // The phone's simulated GPS: no position until the stand-in phone or a test sets one.
    public class GeoCoordinateWatcher
    {
        internal static GeoCoordinate s_position;
        private static readonly List<GeoCoordinateWatcher> s_started = new List<GeoCoordinateWatcher>();

        /// <summary>
        /// The desired accuracy is ignored; positions come only from SetPosition, not from a
        /// location service.
        /// </summary>
        public GeoCoordinateWatcher(GeoPositionAccuracy desiredAccuracy) { }

        public event EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>> PositionChanged;

        public void Start()
        {
            lock (s_started) s_started.Add(this);
            // A started watcher gets the last set position at once, on the thread that calls
            // Start, where the phone reports positions later from its location service.
            if (s_position != null) Raise(s_position);
        }

        public void Stop()
        {
            lock (s_started) s_started.Remove(this);
        }

        internal static void SetPosition(GeoCoordinate position)
        {
            s_position = position;
            GeoCoordinateWatcher[] started;
            lock (s_started) started = s_started.ToArray();
            foreach (GeoCoordinateWatcher watcher in started) watcher.Raise(position);
        }

        private void Raise(GeoCoordinate position)
        {
            if (PositionChanged != null)
                PositionChanged(this, new GeoPositionChangedEventArgs<GeoCoordinate>(new GeoPosition<GeoCoordinate>(DateTimeOffset.Now, position)));
        }
    }
}

namespace System.IO.IsolatedStorage
{
    using System.Runtime.Serialization;

    // One dictionary a process, loaded on first use; Save() writes it to the application's isolated store.
    public sealed class IsolatedStorageSettings
    {
        private const string FILE_NAME = "__ApplicationSettings";
        private static IsolatedStorageSettings s_settings;
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                if (s_settings == null) s_settings = Load();
                return s_settings;
            }
        }

        // Forgets the loaded dictionary, so the next use reads the file again (a restart of the app).
        internal static void Unload() { s_settings = null; }

        public object this[string key]
        {
            get { return m_values[key]; }
            set { m_values[key] = value; }
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            object stored;
            bool found = m_values.TryGetValue(key, out stored);
            value = found ? (T)stored : default(T);
            return found;
        }

        public void Save()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (IsolatedStorageFileStream stream = store.CreateFile(FILE_NAME))
                new DataContractSerializer(typeof(Dictionary<string, object>)).WriteObject(stream, m_values);
        }

        private static IsolatedStorageSettings Load()
        {
            IsolatedStorageSettings settings = new IsolatedStorageSettings();
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (store.FileExists(FILE_NAME))
                    using (IsolatedStorageFileStream stream = store.OpenFile(FILE_NAME, IO.FileMode.Open))
                        foreach (KeyValuePair<string, object> pair in (Dictionary<string, object>)new DataContractSerializer(typeof(Dictionary<string, object>)).ReadObject(stream))
                            settings.m_values[pair.Key] = pair.Value;
            }
            return settings;
        }
    }
}

namespace Windows.System
{
    public static class Launcher
    {
        /// <summary>
        /// This always reports success and launches nothing, unlike the phone's launcher, which can
        /// answer false when the URI can't be launched.
        /// </summary>
        public static Task<bool> LaunchUriAsync(Uri uri)
        {
            Microsoft.Phone.PhoneOutput.Say("launch", uri.ToString());
            return Task.FromResult(true);
        }
    }
}
