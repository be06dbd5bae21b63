/*
 * An item is wrapped for binding. PropertyChanged is raised when IsLoading actually changes, and
 * when the caller reports that the item changed.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WELVIZO.Model
{
    /// <summary>
    /// A list row: the item and whether an operation on it is running.
    /// </summary>
    public class LoadableItemViewModel<T> : INotifyPropertyChanged
    {
        private bool _isLoading;

        public LoadableItemViewModel(T item)
        {
            Item = item;
        }

        public T Item { get; }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                // Setting the same value raises nothing, so bindings are not refreshed needlessly.
                if (_isLoading != value)
                {
                    _isLoading = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Item cannot be replaced, so changes inside it are announced here, and bindings then read
        /// Item again.
        /// </summary>
        public void OnItemChanged()
        {
            OnPropertyChanged(nameof(Item));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the caller's name, so the setter above reports "IsLoading".
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
