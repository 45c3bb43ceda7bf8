/*
 * Binding converter for a MenuItemType that returns the value's ToString text, or null for null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace WelriRia.Clients.Core.Converters
{
    /// <summary>
    /// A MenuItemType, shown by its own name.
    /// </summary>
    public class MenuItemTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings work: writing back through this converter throws
            // NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
