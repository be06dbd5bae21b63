// Stand-in for MvvmCross (MvvmCross.Binding.Bindings): only the members WELVIZO calls.
using System;
using System.Diagnostics;
using System.Globalization;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;

namespace MvvmCross.Binding.Bindings
{
    // One binding between a source path on the data context and a target: source changes are
    // converted and set on the target; in two-way (or one-way-to-source) mode target changes are
    // converted back and written to the source. Problems are traced, not thrown, as in MvvmCross.
    public class MvxFullBinding : IMvxUpdateableBinding
    {
        private readonly MvxBindingDescription _description;
        private readonly IMvxTargetBinding _targetBinding;
        private readonly MvxBindingMode _mode;
        private MvxSourcePathObserver _source;
        private object _dataContext;
        private bool _updatingTarget;
        private bool _updatingSource;

        public MvxFullBinding(object target, MvxBindingDescription description)
        {
            _description = description;
            _targetBinding = Mvx.IoCProvider.Resolve<IMvxTargetBindingFactoryRegistry>().CreateBinding(target, description.TargetName);
            if (_targetBinding == null)
            {
                Trace.TraceWarning($"Binding: no target binding for '{description.TargetName}' on {target.GetType().Name}");
                return;
            }

            _mode = description.Mode != MvxBindingMode.Default ? description.Mode : _targetBinding.DefaultMode;
            if (_mode == MvxBindingMode.Default)
            {
                _mode = MvxBindingMode.OneWay;
            }

            if (_mode == MvxBindingMode.TwoWay || _mode == MvxBindingMode.OneWayToSource)
            {
                _targetBinding.SubscribeToEvents();
                _targetBinding.ValueChanged += OnTargetValueChanged;
            }
        }

        public IMvxTargetBinding TargetBinding => _targetBinding;

        public object DataContext
        {
            get => _dataContext;
            set
            {
                _dataContext = value;
                BindSource();
            }
        }

        private bool SourceToTarget => _mode != MvxBindingMode.OneWayToSource;

        private void BindSource()
        {
            if (_source != null)
            {
                _source.Changed -= UpdateTarget;
                _source.Dispose();
                _source = null;
            }

            if (_targetBinding == null || _dataContext == null)
            {
                return;
            }

            _source = new MvxSourcePathObserver(_dataContext, _description.SourcePath);
            if (SourceToTarget && _mode != MvxBindingMode.OneTime)
            {
                _source.StartListening();
                _source.Changed += UpdateTarget;
            }

            if (SourceToTarget)
            {
                UpdateTarget();
            }
        }

        private void UpdateTarget()
        {
            if (_updatingSource)
            {
                return;
            }

            try
            {
                object value;
                if (!_source.TryGetValue(out value))
                {
                    value = MvxBindingConstant.UnsetValue;
                }
                else if (_description.Converter != null)
                {
                    value = _description.Converter.Convert(value, _targetBinding.TargetType, _description.ConverterParameter, CultureInfo.CurrentUICulture);
                }

                if (value == MvxBindingConstant.UnsetValue)
                {
                    value = _description.FallbackValue == MvxBindingConstant.UnsetValue ? null : _description.FallbackValue;
                }

                _updatingTarget = true;
                _targetBinding.SetValue(value);
            }
            catch (Exception exception)
            {
                Trace.TraceWarning($"Binding: problem updating '{_description.TargetName}' from '{_description.SourcePath}': {exception}");
            }
            finally
            {
                _updatingTarget = false;
            }
        }

        private void OnTargetValueChanged(object sender, MvxTargetChangedEventArgs args)
        {
            if (_updatingTarget || _source == null)
            {
                return;
            }

            try
            {
                var value = args.Value;
                if (_description.Converter != null)
                {
                    // ConvertBack is always given object as the type to convert to. MvvmCross
                    // passes the source property's type here, so converters that branch on that
                    // type act differently under this stub.
                    value = _description.Converter.ConvertBack(value, typeof(object), _description.ConverterParameter, CultureInfo.CurrentUICulture);
                }

                if (value == MvxBindingConstant.UnsetValue)
                {
                    return;
                }

                _updatingSource = true;
                _source.TrySetValue(value);
            }
            catch (Exception exception)
            {
                Trace.TraceWarning($"Binding: problem writing '{_description.SourcePath}' from '{_description.TargetName}': {exception}");
            }
            finally
            {
                _updatingSource = false;
            }
        }

        public void Dispose()
        {
            if (_source != null)
            {
                _source.Changed -= UpdateTarget;
                _source.Dispose();
                _source = null;
            }

            if (_targetBinding != null)
            {
                _targetBinding.ValueChanged -= OnTargetValueChanged;
                _targetBinding.Dispose();
            }
        }
    }
}
