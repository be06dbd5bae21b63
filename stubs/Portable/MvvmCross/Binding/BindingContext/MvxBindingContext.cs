// Stand-in for MvvmCross (MvvmCross.Binding.BindingContext): only the members WELVIZO calls.
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Binding.Bindings;

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    /// <summary>
    /// This stub has no DelayBind, unlike the MvvmCross binding context, which queues delayed
    /// binding actions and runs them once the DataContext is set.
    /// </summary>
    public interface IMvxBindingContext
    {
        object DataContext { get; set; }

        event EventHandler DataContextChanged;

        void RegisterBinding(object target, IMvxUpdateableBinding binding);

        void ClearBindings(object target);

        void ClearAllBindings();
    }

    // Every registered binding follows the context's DataContext.
    public class MvxBindingContext : IMvxBindingContext
    {
        private readonly List<KeyValuePair<object, IMvxUpdateableBinding>> _bindings = new List<KeyValuePair<object, IMvxUpdateableBinding>>();
        private object _dataContext;

        public MvxBindingContext(object dataContext = null)
        {
            _dataContext = dataContext;
        }

        public event EventHandler DataContextChanged;

        public object DataContext
        {
            get => _dataContext;
            set
            {
                _dataContext = value;
                foreach (var pair in _bindings.ToList())
                {
                    pair.Value.DataContext = value;
                }

                DataContextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void RegisterBinding(object target, IMvxUpdateableBinding binding)
        {
            _bindings.Add(new KeyValuePair<object, IMvxUpdateableBinding>(target, binding));
            if (!ReferenceEquals(binding.DataContext, _dataContext))
            {
                binding.DataContext = _dataContext;
            }
        }

        public void ClearBindings(object target)
        {
            foreach (var pair in _bindings.Where(p => ReferenceEquals(p.Key, target)).ToList())
            {
                pair.Value.Dispose();
                _bindings.Remove(pair);
            }
        }

        public void ClearAllBindings()
        {
            foreach (var pair in _bindings)
            {
                pair.Value.Dispose();
            }

            _bindings.Clear();
        }
    }
}
