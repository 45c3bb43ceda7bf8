/*
 * Tip message kinds: file create failure, file write failure, no USB, or other.
 */
namespace WelriRia.Clients.Core.Models
{
    public enum EnumTipMsgType
    {
        CREATE_FILE_FAIL,
        WRITE_FILE_FAIL,
        NO_USB,
        OTHERS,
    }
}
