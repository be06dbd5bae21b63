/*
 * Runs platform-specific code. Each Invoke call checks the operating system reported by IAppInfo
 * and runs only the action given for that platform, skipping null actions. The single-platform and
 * Android-plus-iOS helpers pass null for the other platforms, so on those platforms nothing runs.
 */
using System;
using WELVIZO.PlatformSpecific;
using OperatingSystem = WELVIZO.PlatformSpecific.OperatingSystem;
 
namespace WELVIZO.Services.PlatformSpecific
{
    public class OnDevice : IOnDevice
    {
        private readonly IAppInfo _appInfo;
 
        public OnDevice(IAppInfo appInfo) => _appInfo = appInfo;
 
        public void Invoke(Action onAndroid, Action oniOS, Action onUWP)
        {
            // A null IAppInfo matches no platform, so no action runs.
            if (_appInfo?.OperatingSystem == OperatingSystem.Android) onAndroid?.Invoke();
            if (_appInfo?.OperatingSystem == OperatingSystem.iOS) oniOS?.Invoke();
            if (_appInfo?.OperatingSystem == OperatingSystem.UWP) onUWP?.Invoke();
        }
 
        public void InvokeOnIos(Action oniOS) => Invoke(onAndroid: null, oniOS: oniOS, onUWP: null);

        public void InvokeOnAndroid(Action onAndroid) => Invoke(onAndroid, oniOS: null, onUWP: null);
 
        public void InvokeOnUWP( Action onUWP ) => Invoke(onAndroid:null, oniOS:null, onUWP: onUWP);

        public void InvokeOnAndroidAndiOS(Action onAndroid, Action onIOS) => Invoke(onAndroid, onIOS, onUWP: null);
    }
}
