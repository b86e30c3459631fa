// Stands in for the Windows Phone 8 platform: System.Windows, the Silverlight core the pages are built on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Markup;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public enum FlowDirection { LeftToRight, RightToLeft }

    public struct Point
    {
        public Point(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    public class RoutedEventArgs : EventArgs { }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class DependencyPropertyChangedEventArgs
    {
        internal DependencyPropertyChangedEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    public class PropertyMetadata
    {
        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback) { Callback = propertyChangedCallback; }
        internal PropertyChangedCallback Callback { get; private set; }
    }

    public class DependencyProperty
    {
        private DependencyProperty() { }
        internal PropertyMetadata Metadata { get; private set; }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            // The name, property type and owner type are dropped, so SetValue stores a value of
            // any type; Silverlight throws for a value of the wrong type.
            return new DependencyProperty { Metadata = typeMetadata };
        }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> m_values = new Dictionary<DependencyProperty, object>();

        public object GetValue(DependencyProperty dp)
        {
            object value;
            return m_values.TryGetValue(dp, out value) ? value : null;
        }

        // As in Silverlight, the property's callback runs only when the value changes.
        public void SetValue(DependencyProperty dp, object value)
        {
            object old = GetValue(dp);
            m_values[dp] = value;
            if (!Equals(old, value) && dp.Metadata != null && dp.Metadata.Callback != null)
                dp.Metadata.Callback(this, new DependencyPropertyChangedEventArgs(old, value));
        }
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public double Opacity { get; set; } = 1;
        public event EventHandler<GestureEventArgs> Tap;

        internal void RaiseTap() { if (Tap != null) Tap(this, new GestureEventArgs()); }
    }

    public class FrameworkElement : UIElement
    {
        private readonly Dictionary<string, object> m_nameScope = new Dictionary<string, object>();

        public string Name { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();
        public XmlLanguage Language { get; set; }
        public FlowDirection FlowDirection { get; set; }
        public event RoutedEventHandler Loaded;

        internal IDictionary<string, object> NameScope { get { return m_nameScope; } }

        public object FindName(string name)
        {
            object element;
            return m_nameScope.TryGetValue(name, out element) ? element : null;
        }

        /// <summary>
        /// Loaded fires only through this call, not when the element enters the tree as in
        /// Silverlight.
        /// </summary>
        internal void RaiseLoaded() { if (Loaded != null) Loaded(this, new RoutedEventArgs()); }
    }

    public class ResourceDictionary : Dictionary<object, object> { }

    public class DataTemplate { }

    public enum MessageBoxResult { OK }

    public static class MessageBox
    {
        /// <summary>
        /// Shows no dialog and does not block: the text goes to PhoneOutput.Say and OK returns at
        /// once, whereas the platform waits for the user.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText)
        {
            Microsoft.Phone.PhoneOutput.Say("message", messageBoxText);
            return MessageBoxResult.OK;
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs { }

    public class Settings { public bool EnableFrameRateCounter { get; set; } }

    public class SilverlightHost { public Settings Settings { get; } = new Settings(); }

    public class Application
    {
        public Application()
        {
            Current = this;
            // The theme brushes are fixed white, black and blue; the phone takes them from the
            // user's theme and accent colour.
            Resources["PhoneForegroundBrush"] = new Media.SolidColorBrush(Media.Colors.White);
            Resources["PhoneBackgroundBrush"] = new Media.SolidColorBrush(Media.Colors.Black);
            Resources["PhoneAccentBrush"] = new Media.SolidColorBrush(Media.Colors.Blue);
        }

        public static Application Current { get; private set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public IList ApplicationLifetimeObjects { get; } = new List<object>();
        public UIElement RootVisual { get; set; }
        public SilverlightHost Host { get; } = new SilverlightHost();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, resourceLocator);
        }

        /// <summary>
        /// UnhandledException fires only through this call; an exception left unhandled elsewhere
        /// does not raise it, as it would in Silverlight.
        /// </summary>
        internal void RaiseUnhandledException() { if (UnhandledException != null) UnhandledException(this, new ApplicationUnhandledExceptionEventArgs()); }
    }
}

namespace System.Windows.Markup
{
    public class XmlLanguage
    {
        public string IetfLanguageTag { get; private set; }
        public static XmlLanguage GetLanguage(string ietfLanguageTag) { return new XmlLanguage { IetfLanguageTag = ietfLanguageTag }; }
    }
}

namespace System.Windows.Input
{
    public class GestureEventArgs : RoutedEventArgs { }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, Globalization.CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, Globalization.CultureInfo culture);
    }
}

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A, R, G, B;
        public static Color FromArgb(byte a, byte r, byte g, byte b) { return new Color { A = a, R = r, G = g, B = b }; }
    }

    public static class Colors
    {
        public static Color Red { get { return Color.FromArgb(255, 255, 0, 0); } }
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
        public static Color Black { get { return Color.FromArgb(255, 0, 0, 0); } }
        public static Color Blue { get { return Color.FromArgb(255, 0, 0, 255); } }
    }

    public class Brush { }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; set; }
    }
}

namespace System.Windows.Media.Animation
{
    public class DoubleAnimation { }

    // Nothing is drawn: the storyboard is kept, and Begin does not animate.
    public class Storyboard
    {
        public List<object> Children { get; } = new List<object>();
        public void Begin() { }
    }
}

namespace System.Windows.Shapes
{
    public class Ellipse : FrameworkElement
    {
        public Media.Brush Stroke { get; set; }
        public Media.Brush Fill { get; set; }
    }
}
