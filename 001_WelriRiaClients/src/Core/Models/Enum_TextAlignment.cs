/*
 * Horizontal text alignment: LEFT is 0, CENTER 1 and RIGHT 2.
 */
namespace WelriRia.Clients.Core.Models
{
    public enum Enum_TextAlignment
    {
        LEFT,
        CENTER,
        RIGHT,
    }
}
