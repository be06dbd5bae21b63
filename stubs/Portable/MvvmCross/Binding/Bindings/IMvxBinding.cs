// Stand-in for MvvmCross (MvvmCross.Binding.Bindings): only the members WELVIZO calls.
using System;
using MvvmCross.Converters;

namespace MvvmCross.Binding.Bindings
{
    public interface IMvxBinding : IDisposable
    {
    }

    public interface IMvxUpdateableBinding : IMvxBinding
    {
        object DataContext { get; set; }
    }

    /// <summary>
    /// MvvmCross keeps path, converter and fallback in its Source step.
    /// </summary>
    public class MvxBindingDescription
    {
        public string TargetName { get; set; }

        public string SourcePath { get; set; }

        public IMvxValueConverter Converter { get; set; }

        public object ConverterParameter { get; set; }

        public object FallbackValue { get; set; } = MvxBindingConstant.UnsetValue;

        public MvxBindingMode Mode { get; set; }
    }
}
