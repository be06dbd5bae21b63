/*
 * Pauses the shared Universal Image Loader while a RecyclerView is being dragged or is settling
 * after a fling, and resumes it when scrolling stops.
 */
using System;
using Android.Support.V7.Widget;
using Com.Nostra13.Universalimageloader.Core;
using Com.Nostra13.Universalimageloader.Core.Listener;

namespace WELVIZO.Droid
{
    public class PauseImageLoadingScrollListener : RecyclerView.OnScrollListener
    {
        public PauseImageLoadingScrollListener()
        {
        }

        public PauseImageLoadingScrollListener(IntPtr ptr, Android.Runtime.JniHandleOwnership transfer) : base(ptr, transfer)
        {
        }

        public override void OnScrollStateChanged(RecyclerView recyclerView, int newState)
        {
            base.OnScrollStateChanged(recyclerView, newState);

            // Example: a fling moves through dragging and settling, which both pause loading, and
            // then idle, which resumes it; any other state value changes nothing.
            switch (newState)
            {
                case RecyclerView.ScrollStateIdle:
                    ImageLoader.Instance.Resume();
                    break;
                case RecyclerView.ScrollStateDragging:
                    ImageLoader.Instance.Pause();
                    break;
                case RecyclerView.ScrollStateSettling:
                    ImageLoader.Instance.Pause();
                    break;
                default:
                    break;
            }
        }
    }
}
