/*
 * Combines several resx ResourceManagers into one IMvxTextProvider. Every lookup asks the wrapped
 * providers in constructor order and returns the first non-null text. It returns null, or false
 * from TryGetText, when no provider yields any text. All four methods share the list and the same
 * first-match loop.
 */
using System.Collections.Generic;
using System.Resources;
using MvvmCross.Localization;
using MvvmCross.Plugin.ResxLocalization;

namespace WELVIZO.Configuration.Services
{
    public class MultipleProvidersResxTextProvider : IMvxTextProvider
    {
        /// <summary>
        /// List order is lookup priority: earlier resource managers shadow later ones for the same
        /// key.
        /// </summary>
        private IList<IMvxTextProvider> _mvxTextProviders;

        /// <summary>
        /// With no resource managers the list stays empty, so every GetText returns null and every
        /// TryGetText returns false.
        /// </summary>
        public MultipleProvidersResxTextProvider(params ResourceManager[] resourceManagers)
        {
            _mvxTextProviders = new List<IMvxTextProvider>();
            foreach (var resourceManager in resourceManagers)
            {
                _mvxTextProviders.Add(new MvxResxTextProvider(resourceManager));
            }
        }

        public string GetText(string namespaceKey, string typeKey, string name)
        {
            // For example, with managers A and B where only B has the key, A yields null, the loop
            // moves on, and B's text is returned.
            foreach (var mvxTextProvider in _mvxTextProviders)
            {
                var text = mvxTextProvider.GetText(namespaceKey, typeKey, name);
                // Only null moves on to the next provider; an empty string counts as found and is
                // returned.
                if (text != null)
                {
                    return text;
                }
            }

            return null;
        }

        public string GetText(string namespaceKey, string typeKey, string name, params object[] formatArgs)
        {
            foreach (var mvxTextProvider in _mvxTextProviders)
            {
                var text = mvxTextProvider.GetText(namespaceKey, typeKey, name, formatArgs);
                if (text != null)
                {
                    return text;
                }
            }

            return null;
        }

        /// <summary>
        /// Each provider is asked through GetText, not TryGetText, so success means that provider
        /// returned non-null text.
        /// </summary>
        public bool TryGetText(out string textValue, string namespaceKey, string typeKey, string name)
        {
            foreach (var mvxTextProvider in _mvxTextProviders)
            {
                var text = mvxTextProvider.GetText(namespaceKey, typeKey, name);
                if (text != null)
                {
                    textValue = text;
                    return true;
                }
            }

            textValue = null;
            return false;
        }

        public bool TryGetText(out string textValue, string namespaceKey, string typeKey, string name, params object[] formatArgs)
        {
            foreach (var mvxTextProvider in _mvxTextProviders)
            {
                // Format arguments are forwarded to every provider tried, so formatting happens
                // inside whichever provider answers first.
                var text = mvxTextProvider.GetText(namespaceKey, typeKey, name, formatArgs);
                if (text != null)
                {
                    textValue = text;
                    return true;
                }
            }

            textValue = null;
            return false;
        }
    }
}
