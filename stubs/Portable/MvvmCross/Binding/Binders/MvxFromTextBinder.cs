// Stand-in for MvvmCross (MvvmCross.Binding.Binders): only the members WELVIZO calls.
using System.Collections.Generic;
using System.Diagnostics;
using MvvmCross.Binding.Bindings;
using MvvmCross.Binding.Parse;
using MvvmCross.Converters;

namespace MvvmCross.Binding.Binders
{
    /// <summary>
    /// Only the two Bind overloads exist in this stub, while the MvvmCross IMvxBinder also declares
    /// BindSingle and LanguageBind.
    /// </summary>
    public interface IMvxBinder
    {
        IEnumerable<IMvxUpdateableBinding> Bind(object source, object target, string bindingText);

        IEnumerable<IMvxUpdateableBinding> Bind(object source, object target, IEnumerable<MvxBindingDescription> bindingDescriptions);
    }

    // Builds bindings from Swiss binding text; converter names go through the converter registry
    // (an unknown name is traced and the binding goes on without a converter, as in MvvmCross).
    public class MvxFromTextBinder : IMvxBinder
    {
        /// <summary>
        /// Binding text is always read as Swiss syntax here, whereas MvvmCross hands it to
        /// whichever binding description parser is registered, so Tibet-style text is not
        /// understood by this stub.
        /// </summary>
        public IEnumerable<IMvxUpdateableBinding> Bind(object source, object target, string bindingText)
            => Bind(source, target, Describe(bindingText));

        public IEnumerable<IMvxUpdateableBinding> Bind(object source, object target, IEnumerable<MvxBindingDescription> bindingDescriptions)
        {
            var bindings = new List<IMvxUpdateableBinding>();
            foreach (var description in bindingDescriptions)
            {
                bindings.Add(new MvxFullBinding(target, description) { DataContext = source });
            }

            return bindings;
        }

        public static IList<MvxBindingDescription> Describe(string bindingText)
        {
            var lookup = Mvx.IoCProvider.Resolve<IMvxValueConverterLookup>();
            var descriptions = new List<MvxBindingDescription>();
            foreach (var parsed in MvxSwissBindingParser.Parse(bindingText))
            {
                IMvxValueConverter converter = null;
                if (!string.IsNullOrEmpty(parsed.Converter))
                {
                    converter = lookup.Find(parsed.Converter);
                    if (converter == null)
                    {
                        Trace.TraceError("Binding: value converter not found: " + parsed.Converter);
                    }
                }

                descriptions.Add(new MvxBindingDescription
                {
                    TargetName = parsed.TargetName,
                    SourcePath = parsed.Path,
                    Converter = converter,
                    ConverterParameter = parsed.ConverterParameter,
                    FallbackValue = parsed.FallbackValue,
                    Mode = parsed.Mode
                });
            }

            return descriptions;
        }
    }
}
