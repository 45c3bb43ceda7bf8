/*
 * Menu entries, from Home at 0 through MyPage2 at 7.
 */
namespace WelriRia.Clients.Core.Models
{
    public enum MenuItemType
    {
        Home,
        BookRoom,
        MyRoom,
        Suggestions,Concierge, Logout,Mypage1,MyPage2
    }
}
