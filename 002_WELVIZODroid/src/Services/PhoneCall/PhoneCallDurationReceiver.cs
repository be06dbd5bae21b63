/*
 * Listens for phone state broadcasts and tells the callback call service when a call goes off hook
 * or returns to idle, so the service sees each call start and end.
 */
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Telephony;
using Android.App;
using WELVIZO.Services.Call;
using System;
using MvvmCross;

namespace WELVIZO.Droid.Services.PhoneCall
{
    [BroadcastReceiver]
    [IntentFilter(new[] { "android.intent.action.PHONE_STATE" })]
    public class PhoneCallDurationReceiver : BroadcastReceiver
    {
        public PhoneCallDurationReceiver(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer) { }

        public PhoneCallDurationReceiver()
        {
            /* base - do nothing */
        }

        public override void OnReceive(Context context, Intent intent)
        {
            // Any exception, for example from an intent with no action or no state extra, is
            // caught, and the broadcast ends without effect.
            try
            {
                if (intent.Action.Equals("android.intent.action.PHONE_STATE",
                        StringComparison.OrdinalIgnoreCase))
                {
                    // Off hook means a call is active and idle means none is, so these two states
                    // map to connected and disconnected; ringing triggers neither.
                    if (intent.GetStringExtra("state").Equals(TelephonyManager.ExtraStateOffhook))
                    {
                        Mvx.IoCProvider.Resolve<CallbackCallService>().OnConnected();
                    }

                    if (intent.GetStringExtra("state").Equals(TelephonyManager.ExtraStateIdle))
                    {
                        Mvx.IoCProvider.Resolve<CallbackCallService>().OnDisconnected();
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
