/*
 * App details from the platform: version string, tablet flag, and the operating system as this
 * namespace's enum.
 */
namespace WELVIZO.PlatformSpecific
{
    public interface IAppInfo
    {
        string ApplicationVersion { get; }

        bool IsTabletDevice { get; }

        OperatingSystem OperatingSystem { get; }
    }
}
