// Stand-in for MvvmCross (MvvmCross.Binding): only the members WELVIZO calls.
namespace MvvmCross.Binding
{
    public enum MvxBindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneTime,
        OneWayToSource
    }

    public static class MvxBindingConstant
    {
        public static readonly object UnsetValue = new object();
    }
}
