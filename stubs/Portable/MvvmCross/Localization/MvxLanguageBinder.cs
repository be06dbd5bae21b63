// Stand-in for MvvmCross (MvvmCross.Localization): only the members WELVIZO calls.
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace MvvmCross.Localization
{
    public interface IMvxTextProvider
    {
        string GetText(string namespaceKey, string typeKey, string name);

        string GetText(string namespaceKey, string typeKey, string name, params object[] formatArgs);

        bool TryGetText(out string textValue, string namespaceKey, string typeKey, string name);

        bool TryGetText(out string textValue, string namespaceKey, string typeKey, string name, params object[] formatArgs);
    }

    public interface IMvxLanguageBinder
    {
        string GetText(string entryKey);

        string GetText(string entryKey, params object[] formatArgs);
    }

    // Looks text up through the registered IMvxTextProvider at the time of each call.
    public class MvxLanguageBinder : IMvxLanguageBinder
    {
        private readonly string _namespaceName;
        private readonly string _typeName;

        public MvxLanguageBinder(string namespaceName = null, string typeName = null)
        {
            _namespaceName = namespaceName;
            _typeName = typeName;
        }

        public string GetText(string entryKey) => Mvx.Resolve<IMvxTextProvider>().GetText(_namespaceName, _typeName, entryKey);

        public string GetText(string entryKey, params object[] formatArgs)
            => Mvx.Resolve<IMvxTextProvider>().GetText(_namespaceName, _typeName, entryKey, formatArgs);
    }

    // Converts an IMvxLanguageBinder value to the text under the key given as parameter.
    public class MvxLanguageConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is IMvxLanguageBinder binder && parameter != null ? binder.GetText(parameter.ToString()) : null;
    }
}
