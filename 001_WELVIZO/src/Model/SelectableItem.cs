/*
 * Wraps an item with a selection flag that notifies bound views when it flips; the wrapped item is
 * fixed at construction.
 */
using System.ComponentModel;

namespace WELVIZO.Model {
    public class SelectableItem<TItem> : INotifyPropertyChanged, ISelectable {
        public SelectableItem (TItem item) {
            Item = item;
        }

        private bool _isSelected;
        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsSelected {
            get => _isSelected;
            set {
                if (_isSelected!=value) {
                    _isSelected = value;
                    // The event names IsSelected explicitly because there is no CallerMemberName
                    // helper here.
                    PropertyChanged?.Invoke (this, new PropertyChangedEventArgs (nameof (IsSelected)));
                }
            }
        }

        public TItem Item { get; }
    }
}
