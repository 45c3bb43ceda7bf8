/*
 * Stop-bit choices stored as ordinals 0 to 3, not as bit counts.
 */
namespace WelriRia.Clients.Core.Models
{
    public enum Enum_StopBit
    {
        STOPBIT_ZORO_HALF,
        STOPBIT_ONE,
        STOPBIT_ONE_HALF,
        STOPBIT_TWO,
    }
}
