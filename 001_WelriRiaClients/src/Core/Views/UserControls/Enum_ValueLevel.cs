/*
 * Four colour value levels, from GRAY at 0 through RED at 3.
 */
namespace WelriRia.Clients.Core.Views.UserControls
{
    public enum Enum_ValueLevel
    {
        GRAY = 0,
        GREEN,
        YELLOW,
        RED,
    }
}
