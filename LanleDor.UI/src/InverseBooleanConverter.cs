/*
 * A binding converter that negates a boolean in both directions, so a control can bind to the
 * opposite of a flag.
 */
using System;
using System.Windows.Data;

namespace LanleDor.UI
{
    [ValueConversion(typeof(bool), typeof(bool))]
    public class InverseBooleanConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
            {
                return !(bool)value;
            }
            // Any non-boolean input, null included, gives null; ConvertBack behaves the same way.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
            {
                return !(bool)value;
            }

            return null;            
        }

        #endregion
    }

    
}
