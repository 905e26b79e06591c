/*
 * Gives true only for the exact, case-sensitive string "Favorites"; any other value, including
 * null or a non-string, gives false.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Songbook.Converters
{
    public class PlaylistBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value as string == "Favorites")
                return true;

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way use is supported; converting back throws.
            throw new NotImplementedException();
        }
    }
}
