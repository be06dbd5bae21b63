/*
 * Models a nullable date form field that notifies bound views when SelectedDate changes and
 * reports the date as JSON through FormValue.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WELVIZO.Model.Annotations;
using Newtonsoft.Json;

namespace WELVIZO.Model.AddForm {
    public class SelectDateForm:INotifyPropertyChanged, IFormField,IUniqueId {
        private DateTime? _selectedItem;
        public event PropertyChangedEventHandler PropertyChanged;

        public DateTime? SelectedDate  {
            get => _selectedItem;
            set {
                // Nullable comparison: null to a date, or one date to another, counts as a change;
                // two equal dates do not.
                if (_selectedItem!=value) {
                    _selectedItem = value;
                    OnPropertyChanged();
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        /// <summary>
        /// Newtonsoft.Json serializes the date with default settings, so the value is a quoted ISO
        /// 8601 string rather than a bare date; with no date it is null.
        /// </summary>
        public string FormValue => SelectedDate != null ? JsonConvert.SerializeObject (SelectedDate.Value) : null;

        public string FormId => CrmId;

        public bool IsFormNotFieldParameter { get; set; } = false;

        public bool IsSelected => SelectedDate.HasValue;
        public string Name { get; set; }
        public string Hint { get; set; }
        public string CrmId { get; set; }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged ([CallerMemberName] string propertyName = null) {
            PropertyChanged?.Invoke (this, new PropertyChangedEventArgs (propertyName));
        }

        public string UniqueId => Name;
    }
}
