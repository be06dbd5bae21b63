using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using WELVIZO.Services.Call;
using Plugin.CurrentActivity;

namespace WELVIZO.Droid.Services.PhoneCall
{
    /// <summary>
    /// Asks the user for the phone-state permission the call-back call needs; the answer comes
    /// back through the activity's permission result (request code 1954).
    /// </summary>
    public class PhoneCallPermission : IPhoneCallStatePermission
    {
        private const string ReadPhoneStatePermission = "android.permission.READ_PHONE_STATE";
        private TaskCompletionSource<bool> _request;

        public Task<bool> RequestPhoneCallStatePermission()
        {
            if (ContextCompat.CheckSelfPermission(Application.Context, ReadPhoneStatePermission) == Permission.Granted)
            {
                return Task.FromResult(true);
            }

            _request = new TaskCompletionSource<bool>();
            ActivityCompat.RequestPermissions(CrossCurrentActivity.Current.Activity, new[] { ReadPhoneStatePermission }, 1954);
            return _request.Task;
        }

        public void OnPermissionGranted() => _request?.TrySetResult(true);

        public void OnPermissionDenied() => _request?.TrySetResult(false);
    }
}
