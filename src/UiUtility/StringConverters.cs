/*
 * One-way binding converters that turn any bound value into its string form and upper- or
 * lowercase it; ConvertBack throws, so they fit only bindings that never write back.
 */
namespace LockTemp
{
  using System;
  using System.Windows.Data;
  using System.Globalization;

  public class StringToUpperConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // A null value becomes an empty string, and casing follows the current culture rather than
      // the culture argument.
      string s = System.Convert.ToString(value);
      return s.ToUpper();
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }

  }

  public class StringToLowerConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      string s = System.Convert.ToString(value);
      return s.ToLower();
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
