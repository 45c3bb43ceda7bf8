/*
 * Baud rate choices stored as ordinals 0 to 13, not as the rates themselves: BAUDRATE_300 is 0 and
 * BAUDRATE_256000 is 13.
 */
namespace WelriRia.Clients.Core.Models
{
    public enum Enum_BaudRate
    {
        BAUDRATE_300,
        BAUDRATE_600,
        BAUDRATE_1200,
        BAUDRATE_2400,
        BAUDRATE_4800,
        BAUDRATE_9600,
        BAUDRATE_11400,
        BAUDRATE_19200,
        BAUDRATE_38400,
        BAUDRATE_56000,
        BAUDRATE_57600,
        BAUDRATE_115200,
        BAUDRATE_128000,
        BAUDRATE_256000,
    }
}
