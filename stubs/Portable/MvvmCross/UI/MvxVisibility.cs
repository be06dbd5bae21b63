// Stand-in for MvvmCross (MvvmCross.UI): only the members WELVIZO calls.
namespace MvvmCross.UI
{
    public enum MvxVisibility
    {
        Visible,
        Collapsed,
        Hidden
    }

    // The platform turns portable values into its own (Android: ViewStates, Color).
    public interface IMvxNativeVisibility
    {
        object ToNative(MvxVisibility visibility);
    }

    public interface IMvxNativeColor
    {
        object ToNative(System.Drawing.Color color);
    }
}
