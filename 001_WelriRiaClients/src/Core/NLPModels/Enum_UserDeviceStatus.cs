/*
 * Device states for host or backup running, errors or disconnection, valued 0 to 5.
 */
namespace WelriRia.Clients.Core.NLPModels {
    public enum Enum_UserDeviceStatus {
        HostRunning,
        BackupRunning,
        Error,
        DisConnect,
        HostError,
        BackupError,
    }
}
