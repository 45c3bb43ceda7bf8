namespace WelriRia.Clients.Core.Models
{
    /// <summary>
    /// Transport of a custom command. The values are the board codes the device expects
    /// (BoardOptType Board_Null 0, Board_Tcp 1, Board_232 2, Board_485 3).
    /// </summary>
    public enum EnumProtocolType
    {
        UDP = 0,
        TCP = 1,
        RS232 = 2,
        RS485 = 3,
    }
}
