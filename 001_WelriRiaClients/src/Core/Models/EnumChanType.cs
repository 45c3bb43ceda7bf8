/*
 * Channel type with fixed codes: INPUT is 2 and OUTPUT is 3.
 */
namespace WelriRia.Clients.Core.Models
{
    public enum EnumChanType
    {
        // 2&3改过类型
        INPUT = 0x02,
        OUTPUT = 0x03,
    }
}
