// Stand-in for MvvmCross's Android layer (MvvmCross.Platforms.Android): only the members WELVIZO calls.
using Android.App;

namespace MvvmCross.Platforms.Android
{
    public interface IMvxAndroidCurrentTopActivity
    {
        Activity Activity { get; }
    }
}
