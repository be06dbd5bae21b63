/*
 * Messenger message carrying an image path, published together with its sender through the
 * MvvmCross messenger.
 */
using MvvmCross.Plugin.Messenger;
using System;

namespace WELVIZO.ViewModels
{
    public class ImageLoadedMessage : MvxMessage
    {
        public ImageLoadedMessage(String _imagePath, Object sender)
            : base(sender)
        {
            ImagePath = _imagePath;
        }

        public String ImagePath { get; private set; }
    }
}
