// Stand-in for MvvmCross (MvvmCross.Plugin.PhoneCall): the phone-call task the platform provides.
namespace MvvmCross.Plugin.PhoneCall
{
    public interface IMvxPhoneCallTask
    {
        void MakePhoneCall(string name, string number);
    }
}
