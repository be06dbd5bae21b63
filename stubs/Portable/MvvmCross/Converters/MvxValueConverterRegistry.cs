// Stand-in for MvvmCross (MvvmCross.Converters): only the members WELVIZO calls.
using System.Collections.Generic;

namespace MvvmCross.Converters
{
    public interface IMvxValueConverterLookup
    {
        IMvxValueConverter Find(string converterName);
    }

    public interface IMvxValueConverterRegistry
    {
        void AddOrOverwrite(string name, IMvxValueConverter converter);
    }

    public class MvxValueConverterRegistry : IMvxValueConverterLookup, IMvxValueConverterRegistry
    {
        private readonly Dictionary<string, IMvxValueConverter> _converters = new Dictionary<string, IMvxValueConverter>();

        public IMvxValueConverter Find(string converterName)
            => converterName != null && _converters.TryGetValue(converterName, out var converter) ? converter : null;

        public void AddOrOverwrite(string name, IMvxValueConverter converter) => _converters[name] = converter;
    }
}
