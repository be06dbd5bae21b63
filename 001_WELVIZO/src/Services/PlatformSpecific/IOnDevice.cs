/*
 * Runs platform-specific actions: Invoke takes one action each for Android, iOS and UWP, while the
 * other methods target one platform or Android and iOS together.
 */
using System;

namespace WELVIZO.Services.PlatformSpecific
{
    public interface IOnDevice
    {
        void Invoke(Action onAndroid, Action oniOS, Action onUWP);

        void InvokeOnIos(Action oniOS);

        void InvokeOnAndroid(Action onAndroid);

        void InvokeOnUWP(Action onUWP);

        void InvokeOnAndroidAndiOS(Action onAndroid, Action onIOS);
    }
}
