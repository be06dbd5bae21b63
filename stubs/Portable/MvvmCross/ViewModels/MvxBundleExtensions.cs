// Stand-in for MvvmCross (MvvmCross.ViewModels): only the members WELVIZO calls.
using System.Collections.Generic;

namespace MvvmCross.ViewModels
{
    public static class MvxBundleExtensions
    {
        public static IDictionary<string, string> SafeGetData(this IMvxBundle bundle) => bundle?.Data;
    }
}
