/*
 * Multi-binding converter that returns the first bound double minus the second; for example, 200
 * and 30 give 170.
 */
using System;
using System.Windows.Data;

namespace TalleNor.UI.Extensions
{
    public class SubtractionBindingConverterExtension : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null || values.Length < 2)
                throw new ArgumentException(
                    "SubtractionBindingConverterExtension expects 2 double values to be passed in this order -> val1, val2"
                    , "values");

            // The unboxing casts need both values boxed as double; values after the second are
            // ignored.
            double val1 = (double)values[0];
            double val2 = (double)values[1];

            return val1 - val2;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converts one way only: converting back returns null.
            return null;
        }
        #endregion
    }
}
