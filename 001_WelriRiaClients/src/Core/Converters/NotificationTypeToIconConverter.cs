using System;
using System.Globalization;
using WelriRia.Clients.Core.Models;
using Xamarin.Forms;

namespace WelriRia.Clients.Core.Converters
{
    /// <summary>
    /// A NotificationType to the file name of its icon.
    /// </summary>
    public class NotificationTypeToIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch ((NotificationType)value)
            {
                case NotificationType.BeGreen:
                    return "ic_begreen.png";
                case NotificationType.Room:
                    return "ic_room.png";
                case NotificationType.Hotel:
                    return "ic_hotel.png";
                default:
                    return "ic_notification.png";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
