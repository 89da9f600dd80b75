/*
 * Converts between a WPF Color and its text form for bindings, and accepts hex text with or
 * without a leading #.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace TalleNor.UI.Extensions
{
    public class ColourHexConvertor : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                var col = (Color)value;
                // Color.ToString gives the #AARRGGBB form; a value that is not a Color makes the
                // cast throw and yields an empty string.
                return col.ToString();
            }
            catch { return string.Empty; }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var val = value as string;

            try
            {
                if (string.IsNullOrEmpty(val))
                    throw new FormatException("Unknown colour");

                var col = (Color)ColorConverter.ConvertFromString(val);
                return col;
            }
            catch
            {
                // A string that failed to parse is retried with # added, so FF0000 becomes #FF0000
                // (red); empty input, or text already starting with #, gives null.
                if (!string.IsNullOrEmpty(val) && !val.StartsWith("#"))
                {
                    try
                    {
                        val = "#" + val;
                        var col = (Color)ColorConverter.ConvertFromString(val);
                        return col;
                    }
                    catch
                    {
                        return null;
                    }
                }
                else
                    return null;
            }
        }
    }
}
