/*
 * Twenty serial ports stored as ordinals 0 to 19, so each value is one less than its port number:
 * COM_SERIAL1 is 0 and COM_SERIAL20 is 19.
 */
namespace WelriRia.Clients.Core.Models
{
    public enum Enum_Serial
    {
        COM_SERIAL1,
        COM_SERIAL2,
        COM_SERIAL3,
        COM_SERIAL4,
        COM_SERIAL5,
        COM_SERIAL6,
        COM_SERIAL7,
        COM_SERIAL8,
        COM_SERIAL9,
        COM_SERIAL10,
        COM_SERIAL11,
        COM_SERIAL12,
        COM_SERIAL13,
        COM_SERIAL14,
        COM_SERIAL15,
        COM_SERIAL16,
        COM_SERIAL17,
        COM_SERIAL18,
        COM_SERIAL19,
        COM_SERIAL20,
    }
}
