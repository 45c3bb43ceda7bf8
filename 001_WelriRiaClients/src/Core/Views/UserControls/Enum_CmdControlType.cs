/*
 * Control channels: GPIO is 1, RS232 2 and RS485 3, then UDP jumps to 8.
 */
namespace WelriRia.Clients.Core.Views.UserControls
{
    public enum Enum_CmdControlType
    {
        GPIO = 0x01,
        RS232,
        RS485,
        UDP = 0x08,
    }
}
