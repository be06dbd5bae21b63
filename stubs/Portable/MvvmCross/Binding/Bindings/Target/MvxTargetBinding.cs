// Stand-in for MvvmCross (MvvmCross.Binding.Bindings.Target): only the members WELVIZO calls.
using System;
using MvvmCross.Binding.Extensions;

namespace MvvmCross.Binding.Bindings.Target
{
    public class MvxTargetChangedEventArgs : EventArgs
    {
        public MvxTargetChangedEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }

    public interface IMvxTargetBinding : IMvxBinding
    {
        Type TargetType { get; }

        MvxBindingMode DefaultMode { get; }

        void SetValue(object value);

        void SubscribeToEvents();

        event EventHandler<MvxTargetChangedEventArgs> ValueChanged;
    }

    public abstract class MvxTargetBinding : IMvxTargetBinding
    {
        protected MvxTargetBinding(object target)
        {
            Target = target;
        }

        /// <summary>
        /// Target is a strong reference held for the binding's whole life in this stub, whereas
        /// MvvmCross holds the target weakly, so there a collected view reads as null; here the
        /// null check in MvxConvertingTargetBinding.SetValue is reached only when null was passed
        /// to the constructor.
        /// </summary>
        protected object Target { get; }

        public abstract Type TargetType { get; }

        public virtual MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public event EventHandler<MvxTargetChangedEventArgs> ValueChanged;

        public abstract void SetValue(object value);

        public virtual void SubscribeToEvents()
        {
        }

        protected virtual void FireValueChanged(object newValue) => ValueChanged?.Invoke(this, new MvxTargetChangedEventArgs(newValue));

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool isDisposing)
        {
        }
    }

    // Fits the value to TargetType before SetValueImpl, and keeps a value it is writing from
    // echoing back to the source.
    public abstract class MvxConvertingTargetBinding : MvxTargetBinding
    {
        private bool _isUpdatingTarget;

        protected MvxConvertingTargetBinding(object target)
            : base(target)
        {
        }

        public override void SetValue(object value)
        {
            var target = Target;
            if (target == null)
            {
                return;
            }

            _isUpdatingTarget = true;
            try
            {
                SetValueImpl(target, TargetType.MakeSafeValue(value));
            }
            finally
            {
                _isUpdatingTarget = false;
            }
        }

        protected abstract void SetValueImpl(object target, object value);

        protected override void FireValueChanged(object newValue)
        {
            if (!_isUpdatingTarget)
            {
                base.FireValueChanged(newValue);
            }
        }
    }
}
