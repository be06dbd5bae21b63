using System;
using MvvmCross;
using MvvmCross.Plugin.PhoneCall;

namespace WELVIZO.Services.Call
{
    /// <summary>
    /// A call-back phoned from the app: the device's dialer places the call, the phone-state
    /// receiver reports when it connects and ends, and the duration between the two is kept for
    /// the note that follows.
    /// </summary>
    public class CallbackCallService
    {
        private bool _isCallInProgress;
        private DateTime? _connectedAt;
        private DateTime? _disconnectedAt;

        public event Action Disconnected;

        public TimeSpan RecentCallDuration { get; private set; }

        public void StartPhoneCall(string name, string phoneNumber)
        {
            _isCallInProgress = true;
            _connectedAt = null;
            _disconnectedAt = null;
            Mvx.IoCProvider.Resolve<IMvxPhoneCallTask>().MakePhoneCall(name, phoneNumber);
        }

        public void OnConnected()
        {
            if (_isCallInProgress)
            {
                _connectedAt = DateTime.UtcNow;
            }
        }

        public void OnDisconnected()
        {
            if (_isCallInProgress)
            {
                _disconnectedAt = DateTime.UtcNow;
                Disconnected?.Invoke();
            }
        }

        public void StopPhoneCall()
        {
            _isCallInProgress = false;
            RecentCallDuration = _connectedAt.HasValue ? (_disconnectedAt ?? DateTime.UtcNow) - _connectedAt.Value : TimeSpan.Zero;
        }
    }
}
