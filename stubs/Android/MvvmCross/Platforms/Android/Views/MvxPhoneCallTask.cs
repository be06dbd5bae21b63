// Stand-in for MvvmCross's Android layer (MvvmCross.Plugin.PhoneCall.Platforms.Android): the phone-call task.
using Android.Content;

namespace MvvmCross.Plugin.PhoneCall.Platforms.Android
{
    // Places the call through the device's dialer: an ACTION_CALL intent for the number, started
    // from the application as a new task.
    public class MvxPhoneCallTask : IMvxPhoneCallTask
    {
        private readonly Context _context;

        public MvxPhoneCallTask(Context context)
        {
            _context = context;
        }

        public void MakePhoneCall(string name, string number)
        {
            var intent = new Intent(Intent.ActionCall, global::Android.Net.Uri.Parse("tel:" + number));
            intent.AddFlags(ActivityFlags.NewTask);
            _context.StartActivity(intent);
        }
    }
}
