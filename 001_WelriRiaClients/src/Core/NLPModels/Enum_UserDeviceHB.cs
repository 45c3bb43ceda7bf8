/*
 * Device role choices Host, Backup and Hide, valued 0 to 2.
 */
namespace WelriRia.Clients.Core.NLPModels {
    /// <summary>
    /// 角色
    /// </summary>
    public enum Enum_UserDeviceHB {
        Host,
        Backup,
        Hide
    }
}
