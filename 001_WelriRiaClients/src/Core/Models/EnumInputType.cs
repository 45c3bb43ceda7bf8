/*
 * Parameter groups numbered from SYSTEM at 1 through MATRIX at 4.
 */
namespace WelriRia.Clients.Core.Models
{
    public enum EnumInputType
    {
        SYSTEM = 0x01,
        INPUT,
        OUTPUT,
        MATRIX,
    }
}
