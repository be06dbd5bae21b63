/*
 * A sliding panel controller is also a back-stack handler, so it can consume back presses; hosts
 * expose their controller.
 */
using System;
using WELVIZO.Droid.Common.Views;

namespace WELVIZO.Droid.ViewControllers.SlidingPanel {
    public interface ISlidingPanelController: IBackStackHandler {
        void ShowSlidingPanel();
        void HideSlidingPanel(Action onCompletedAction = null);
    }
    public interface ISlidingPanelHost {
        ISlidingPanelController SlidingPanelController { get;  }
    }
}
