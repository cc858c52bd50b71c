/*
 * Turns a nullable DateTime into display text for a WPF binding and parses text back into a date,
 * showing a fallback label when no date is set.
 */
using System;
using System.Windows.Data;

namespace AccessControl_V2.Converters
{
    public class DateTimeConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A boxed DateTime unboxes here; null or any other type leaves d empty, which leads to
            // the fallback label.
            DateTime? d = value as DateTime?;

            if (d.HasValue)
            {
                string format = parameter as string;
                return d.Value.ToString(format);
            }
            else
                return "Select Date";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                string s = value as string;

                if (!string.IsNullOrEmpty(s))
                {
                    return DateTime.Parse(s);
                }

                return null;
            }
            catch
            {
                // If parsing fails, UnsetValue tells the binding not to write to the source, so
                // the bound date stays as it was.
                return System.Windows.DependencyProperty.UnsetValue;
            }
        }

        #endregion
    }
}
