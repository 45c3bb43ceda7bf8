using System;
using System.Globalization;
using WelriRia.Clients.Core.Models;
using Xamarin.Forms;

namespace WelriRia.Clients.Core.Converters
{
    /// <summary>
    /// A MenuItemType to the menu title shown for it.
    /// </summary>
    public class MenuItemTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch ((MenuItemType)value)
            {
                case MenuItemType.BookRoom:
                    return "Book a room";
                case MenuItemType.MyRoom:
                    return "My room";
                case MenuItemType.Mypage1:
                    return "My page 1";
                case MenuItemType.MyPage2:
                    return "My page 2";
                default:
                    return value.ToString();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
