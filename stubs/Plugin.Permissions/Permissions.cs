// Stand-in for the Plugin.Permissions library: off a phone there is nothing to ask, so every
// permission is granted.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Storage
    }

    public enum PermissionStatus
    {
        Denied,
        Granted
    }

    public class Permissions
    {
        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) => Task.FromResult(PermissionStatus.Granted);

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            return Task.FromResult(permissions.ToDictionary(p => p, p => PermissionStatus.Granted));
        }
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static Abstractions.Permissions Current { get; } = new Abstractions.Permissions();
    }
}
