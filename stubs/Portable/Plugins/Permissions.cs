// Stand-in for Plugin.Permissions (Plugin.Permissions, Plugin.Permissions.Abstractions): answers from a grant table the host may change.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Unknown,
        Calendar,
        Camera,
        Contacts,
        Location,
        Microphone,
        Phone,
        Photos,
        Reminders,
        Sensors,
        Sms,
        Storage,
        Speech,
        LocationAlways,
        LocationWhenInUse,
        MediaLibrary
    }

    public enum PermissionStatus
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
        Unknown
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);

        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
    }
}

namespace Plugin.Permissions
{
    public static partial class CrossPermissions
    {
        public static IPermissions Current => PermissionsImplementation.Current;
    }

    public partial class PermissionsImplementation : IPermissions
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        // Stand-in only: the device's answers; a permission not listed is granted.
        public static ConcurrentDictionary<Permission, PermissionStatus> Statuses { get; } = new ConcurrentDictionary<Permission, PermissionStatus>();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) => Task.FromResult(StatusOf(permission));

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            return Task.FromResult(permissions.Distinct().ToDictionary(p => p, StatusOf));
        }

        // The platform hands permission results here; requests are answered from the table at once, so there is nothing left to do.
        public void OnRequestPermissionsResult<TGrant>(int requestCode, string[] permissions, TGrant[] grantResults) where TGrant : struct, Enum
        {
        }

        private static PermissionStatus StatusOf(Permission permission) => Statuses.TryGetValue(permission, out var status) ? status : PermissionStatus.Granted;
    }
}
