/*
 * Returns true when the value is a string holding at least one non-whitespace character; null,
 * non-strings, empty and whitespace-only strings give false.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Songbook.Converters
{
    public class StringNullOrEmptyBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrWhiteSpace(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
