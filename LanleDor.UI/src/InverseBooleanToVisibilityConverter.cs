/*
 * Maps a boolean to the opposite visibility by negating it and passing it to WPF's
 * BooleanToVisibilityConverter, so true becomes Collapsed and false becomes Visible.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows;

namespace LanleDor.UI
{
    /// <summary>
    /// Converts a boolean state to a visibility state (vice versa).
    /// </summary>
    [ValueConversion(typeof(Boolean), typeof(System.Windows.Visibility))]
    public class InverseBooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var converter = new BooleanToVisibilityConverter();
            // Negation comes before the standard mapping: true becomes false, which becomes
            // Collapsed.
            return converter.Convert(!(Boolean)value, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var converter = new BooleanToVisibilityConverter();
            // The standard converter turns Visible into true, which is then negated, so Visible
            // gives back false.
            return !(Boolean)converter.ConvertBack(value, targetType, parameter, culture);
        }
    }
}
