/*
 * Four notification categories, BeGreen, Room, Hotel and Other, valued 0 to 3.
 */
namespace WelriRia.Clients.Core.Models
{
    public enum NotificationType { BeGreen,Room,Hotel,Other }
}
