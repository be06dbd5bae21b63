using System;
using Android.Views;

namespace WELVIZO.Droid.Extensions.ActionWrappers
{
    /// <summary>
    /// Tells when the soft keyboard appears or goes, from how much of the screen the content view
    /// leaves free after each layout.
    /// </summary>
    public class KeyboardVisibilityGlobalLayoutListener : Java.Lang.Object, ViewTreeObserver.IOnGlobalLayoutListener
    {
        private readonly View _rootView;
        private readonly Action _onKeyboardShown;
        private readonly Action _onKeyboardHidden;
        private bool _isKeyboardShown;

        public KeyboardVisibilityGlobalLayoutListener(View rootView, Action onKeyboardShown, Action onKeyboardHidden)
        {
            _rootView = rootView;
            _onKeyboardShown = onKeyboardShown;
            _onKeyboardHidden = onKeyboardHidden;
        }

        public void OnGlobalLayout()
        {
            var hiddenHeight = _rootView.RootView.Height - _rootView.Height;
            var isKeyboardShown = hiddenHeight > _rootView.RootView.Height / 4;
            if (isKeyboardShown == _isKeyboardShown)
            {
                return;
            }

            _isKeyboardShown = isKeyboardShown;
            (isKeyboardShown ? _onKeyboardShown : _onKeyboardHidden)?.Invoke();
        }
    }
}
