/*
 * Reports app facts to shared code: the package's version name, a fixed Android OS value, and a
 * tablet flag read from a boolean resource chosen by the device configuration.
 */
using System;
using Android.App;
using WELVIZO.PlatformSpecific;

namespace WELVIZO.Droid.Services.Versioning
{
    class AndroidAppInfo : IAppInfo
    {
        public AndroidAppInfo()
        {
        }

        public string ApplicationVersion => Application.Context.PackageManager.GetPackageInfo(Application.Context.PackageName, 0).VersionName;
        public WELVIZO.PlatformSpecific.OperatingSystem OperatingSystem => WELVIZO.PlatformSpecific.OperatingSystem.Android;
        public bool IsTabletDevice => Application.Context.Resources.GetBoolean(Resource.Boolean.is_tablet);
    }
}
