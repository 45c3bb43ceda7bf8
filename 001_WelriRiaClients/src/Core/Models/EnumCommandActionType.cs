/*
 * Command triggers for a click, a check or an uncheck, valued 0 to 2.
 */
namespace WelriRia.Clients.Core.Models
{
    public enum EnumCommandActionType
    {
        Clicked, Checked, UnChecked
    }
}
