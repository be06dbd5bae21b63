// Stand-in for Mono.Android (Android.Views.InputMethods): the soft keyboard's state, nothing shown.
using System;

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2
    }

    [Flags]
    public enum ShowFlags
    {
        None = 0,
        Implicit = 1,
        Forced = 2
    }

    public partial class InputMethodManager : Java.Lang.Object
    {
        // Stand-in only: whether the soft keyboard is up.
        public bool IsKeyboardShown { get; private set; }

        public bool ShowSoftInput(View view, ShowFlags flags)
        {
            IsKeyboardShown = true;
            return true;
        }

        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags)
        {
            var wasShown = IsKeyboardShown;
            IsKeyboardShown = false;
            return wasShown;
        }
    }
}
