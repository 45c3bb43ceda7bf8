using System;
using System.Globalization;
using WelriRia.Clients.Core.Models;
using Xamarin.Forms;

namespace WelriRia.Clients.Core.Converters
{
    /// <summary>
    /// A NotificationType to the title shown above its notifications.
    /// </summary>
    public class NotificationTypeToTitleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch ((NotificationType)value)
            {
                case NotificationType.BeGreen:
                    return "Be green";
                case NotificationType.Room:
                    return "Room";
                case NotificationType.Hotel:
                    return "Hotel";
                default:
                    return "Other";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
