/*
 * Same 1 to 4 numbering as EnumInputType, plus MATRIX_VIDEO as 5.
 */
namespace WelriRia.Clients.Core.Models
{
    public enum EnumSystemCmdType
    {
        SYSTEM = 0x01,
        INPUT, 
        OUTPUT,
        MATRIX,
        MATRIX_VIDEO,
    }
}
