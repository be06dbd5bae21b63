// Stand-in for MvvmCross (MvvmCross.Plugin.ResxLocalization): only the members WELVIZO calls.
using System.Globalization;
using System.Resources;
using MvvmCross.Localization;

namespace MvvmCross.Plugin.ResxLocalization
{
    // Key is "namespace.type.name" with the empty parts left out; a missing key gives null.
    public class MvxResxTextProvider : IMvxTextProvider
    {
        private readonly ResourceManager _resourceManager;

        public MvxResxTextProvider(ResourceManager resourceManager)
        {
            _resourceManager = resourceManager;
            CurrentLanguage = CultureInfo.CurrentUICulture;
        }

        public CultureInfo CurrentLanguage { get; set; }

        public string GetText(string namespaceKey, string typeKey, string name)
        {
            var key = name;
            if (!string.IsNullOrEmpty(typeKey))
            {
                key = typeKey + "." + key;
            }

            if (!string.IsNullOrEmpty(namespaceKey))
            {
                key = namespaceKey + "." + key;
            }

            return _resourceManager.GetString(key, CurrentLanguage);
        }

        public string GetText(string namespaceKey, string typeKey, string name, params object[] formatArgs)
        {
            var text = GetText(namespaceKey, typeKey, name);
            return text == null ? null : string.Format(CurrentLanguage, text, formatArgs);
        }

        public bool TryGetText(out string textValue, string namespaceKey, string typeKey, string name)
        {
            textValue = GetText(namespaceKey, typeKey, name);
            return textValue != null;
        }

        public bool TryGetText(out string textValue, string namespaceKey, string typeKey, string name, params object[] formatArgs)
        {
            textValue = GetText(namespaceKey, typeKey, name, formatArgs);
            return textValue != null;
        }
    }
}
