/*
 * Passes the image path from each arriving ImageLoadedMessage to the supplied callback, with the
 * base observer constructed using withDispatch set to false; a null callback makes arrivals a
 * no-op.
 */
using System;
using WELVIZO.Messenging.Observers.Base;
using WELVIZO.ViewModels;

namespace WELVIZO.Droid
{
    public class ImageLoadedObserver : MvxMessageObserver<ImageLoadedMessage>
    {
        Action<string> _callback;
        public ImageLoadedObserver(Action<string> callback) : base(withDispatch: false)
        {
            _callback = callback;
        }

        protected override void OnMessageArrived(ImageLoadedMessage messageToHandle)
        {
            _callback?.Invoke(messageToHandle.ImagePath);
        }
    }
}
