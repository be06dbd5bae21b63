// Stand-in for MvvmCross (MvvmCross.Binding.Bindings): only the members WELVIZO calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using MvvmCross.Binding.Extensions;

namespace MvvmCross.Binding.Bindings
{
    // Follows a property chain ("Item.Name"; empty or "." = the root itself) and reports a change
    // whenever any object along the chain raises PropertyChanged for the next step (or for all).
    public sealed class MvxSourcePathObserver : IDisposable
    {
        private readonly object _root;
        private readonly string[] _steps;
        private readonly List<(INotifyPropertyChanged Source, PropertyChangedEventHandler Handler)> _listening
            = new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
        private bool _disposed;

        public MvxSourcePathObserver(object root, string path)
        {
            _root = root;
            // The path is split only on dots, so an indexed step such as Items[0] finds no
            // property and reads as a missing value here, whereas MvvmCross source paths also
            // accept indexers.
            _steps = string.IsNullOrWhiteSpace(path) || path.Trim() == "."
                ? new string[0]
                : path.Trim().Split('.');
        }

        public event Action Changed;

        public void StartListening()
        {
            Unsubscribe();
            var current = _root;
            for (var i = 0; i < _steps.Length && current != null; i++)
            {
                if (current is INotifyPropertyChanged notifying)
                {
                    var step = _steps[i];
                    PropertyChangedEventHandler handler = (sender, args) =>
                    {
                        if (string.IsNullOrEmpty(args.PropertyName) || args.PropertyName == step)
                        {
                            OnChainChanged();
                        }
                    };
                    notifying.PropertyChanged += handler;
                    _listening.Add((notifying, handler));
                }

                current = current.GetType().FindPropertyInfo(_steps[i])?.GetValue(current);
            }
        }

        public bool TryGetValue(out object value)
        {
            value = _root;
            foreach (var step in _steps)
            {
                var property = value?.GetType().FindPropertyInfo(step);
                if (property == null)
                {
                    value = null;
                    return false;
                }

                value = property.GetValue(value);
            }

            return true;
        }

        public bool TrySetValue(object value)
        {
            if (_steps.Length == 0)
            {
                return false;
            }

            var owner = _root;
            for (var i = 0; i < _steps.Length - 1 && owner != null; i++)
            {
                owner = owner.GetType().FindPropertyInfo(_steps[i])?.GetValue(owner);
            }

            var property = owner?.GetType().FindPropertyInfo(_steps[_steps.Length - 1]);
            if (property == null || !property.CanWrite)
            {
                return false;
            }

            property.SetValue(owner, property.PropertyType.MakeSafeValue(value));
            return true;
        }

        public void Dispose()
        {
            _disposed = true;
            Unsubscribe();
        }

        private void OnChainChanged()
        {
            if (_disposed)
            {
                return;
            }

            StartListening();
            Changed?.Invoke();
        }

        private void Unsubscribe()
        {
            foreach (var (source, handler) in _listening)
            {
                source.PropertyChanged -= handler;
            }

            _listening.Clear();
        }
    }
}
