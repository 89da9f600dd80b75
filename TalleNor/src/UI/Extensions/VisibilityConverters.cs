/*
 * Two WPF value converters that map a bound value to Visibility. Both use Hidden rather than
 * Collapsed for the negative case, so the element keeps its layout space.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace TalleNor.UI.Extensions {
	public class VisibilityOnNotNullConverter : IValueConverter {
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			if (value == null) return Visibility.Hidden;
			return Visibility.Visible;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			// Only one-way bindings can use this converter.
			throw new NotImplementedException();
		}
	}

	public class VisibilityOnTrueConverter : IValueConverter {
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			bool bResult = false;

			if (value != null) {
				// The string form is parsed case-insensitively, so "True" shows the element, while
				// "1" or "yes" fail to parse and leave it Hidden.
				bool.TryParse(value.ToString(), out bResult);
			}
			
			if (!bResult) return Visibility.Hidden;
			return Visibility.Visible;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			Visibility visibility;
			try {
				visibility = (Visibility)value;
				switch (visibility) {
					case Visibility.Visible: return true;
					case Visibility.Hidden:
					case Visibility.Collapsed:
					default: return false;
				}
			}
			catch {
				// Null or any non-Visibility value fails the cast and maps to false.
				return false;
			}
		}
	}
}
