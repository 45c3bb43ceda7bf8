/*
 * Button states CLICKED, CHECKED, UNCHECKED and GET, numbered 0 to 3.
 */
namespace WelriRia.Clients.Core.Models
{
    public enum EnumButtonState
    {
        CLICKED,
        CHECKED,
        UNCHECKED,
        GET,
    }
}
