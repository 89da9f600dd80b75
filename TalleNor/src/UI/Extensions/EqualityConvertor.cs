using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace TalleNor.UI.Extensions
{
    public class EqualityConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool equality = false;

            // Only the first two values are compared; any further values are ignored.
            if (values == null || values.Length < 2)
                throw new ArgumentException("EqualityConvertor expects 2 values to be passed", "values");

            // The type of the first value chooses the comparison, so CompareTo throws if the
            // second value is of a different type; any other values are compared with Equals, so
            // boxed ints or equal strings from separate instances come out equal.
            if (values[0] is Enum)
                equality = ((Enum)values[0]).CompareTo(values[1]) == 0;
            else if (values[0] is double)
                equality = ((double)values[0]).CompareTo(values[1]) == 0;
            else if (values[0] is bool)
                equality = ((bool)values[0]).CompareTo(values[1]) == 0;
            else
                equality = object.Equals(values[0], values[1]);

            return equality;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
