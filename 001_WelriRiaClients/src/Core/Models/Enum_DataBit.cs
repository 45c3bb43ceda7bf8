/*
 * Serial data bits: DATABIT_8 is 0 and DATABIT_9 is 1.
 */
namespace WelriRia.Clients.Core.Models
{
    public enum Enum_DataBit
    {
        DATABIT_8,
        DATABIT_9,
    }
}
