/*
 * Serial parity choice: none, even or odd, as 0, 1 and 2.
 */
namespace WelriRia.Clients.Core.Models
{
    public enum Enum_CheckBit
    {
        CHECKBIT_NONE,
        CHECKBIT_EVEN,
        CHECKBIT_ODD,
    }
}
