/*
 * Platforms the app distinguishes; Ios shares iOS's value, and inside this namespace the enum
 * takes precedence over System.OperatingSystem.
 */
namespace WELVIZO.PlatformSpecific
{
    public enum OperatingSystem
    {
        iOS = 0,
        Android = 1,
        UWP = 2,
        Ios = iOS,
    }
}
