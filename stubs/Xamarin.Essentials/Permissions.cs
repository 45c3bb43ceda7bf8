// Stands in for Xamarin.Essentials' Permissions and PermissionStatus. The served package is a
// reference assembly that throws on these members off a phone; this machine needs no run-time
// grant for network access, so the permissions the app asks for are granted.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Granted,
    }

    public static class Permissions
    {
        public abstract class BasePermission
        {
            public virtual Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);

            public virtual Task<PermissionStatus> RequestAsync() => CheckStatusAsync();
        }

        public class NetworkState : BasePermission
        {
        }
    }
}
