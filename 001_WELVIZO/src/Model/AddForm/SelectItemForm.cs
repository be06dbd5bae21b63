/*
 * Models a single-choice form field: Items holds the candidates and SelectedItem the chosen one,
 * both typed as object. Setting SelectedItem raises notifications for itself, IsSelected and
 * SelectedItemText, which are computed from it on read. FormValue turns the choice into a string
 * by its runtime type, and FormId mirrors CrmId.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WELVIZO.Model.Annotations;
using WELVIZO.Model.ServiceObjects;
using WELVIZO.Model.ServiceObjects.DepartamentRelated;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.RestApi.Model.ApiResponses;

namespace WELVIZO.Model.AddForm {
    public class SelectItemForm: INotifyPropertyChanged, IFormField, IUniqueId {
        /// <summary>
        /// Negative integer identifiers published as constants, so their values are compiled into
        /// any caller that uses them.
        /// </summary>
        public const int FormWindowId = -1;
        public const int DepartmentId = -2;
        public const int TicketStatusId = -3;
        public const int IsPrivateId = -4;
        public const int TagIds = -5;
        public const int AssignedOperatorId = -6;
        public const int CallStatusId = -7;
        public const int DurationId = -8;

        private object _selectedItem;

        /// <summary>
        /// Items raises no change event, so replacing the list is not announced to bound views.
        /// </summary>
        public IEnumerable<object> Items { get; set; }

        public object SelectedItem {
            get => _selectedItem;
            set {
                // The != is reference equality on object, so a distinct but equal instance counts
                // as a change; a boxed value set again is a new object and also fires.
                if (_selectedItem!=value) {
                    _selectedItem = value;
                    OnPropertyChanged();
                    OnPropertyChanged(nameof(IsSelected));
                    OnPropertyChanged(nameof(SelectedItemText));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged ([CallerMemberName] string propertyName = null) {
            PropertyChanged?.Invoke (this, new PropertyChangedEventArgs (propertyName));
        }

        public string UniqueId => Name;

        private bool _isInProgress;
        public bool IsInProgress {
            get => _isInProgress;
            set {
                if (_isInProgress!=value) {
                    _isInProgress = value;
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Maps the selection by runtime type: a Department gives its Id, a FormSettings its
        /// WindowId as text, a FormWindowOption its Value, and a TicketStatus or anything else its
        /// ToString. The first matching case wins.
        /// </summary>
        public string FormValue {
            get {
                if (SelectedItem==null)
                    return null;
                switch (SelectedItem) {
                    case Department department:
                        return department.Id;
                    case FormSettings formStatus:
                        return formStatus.WindowId.ToString ();
                    case FormWindowOption formWindowOption:
                        return formWindowOption.Value;
                    case TicketStatus ticketStatus:
                        return ticketStatus.ToString ();
                    default:
                        return SelectedItem.ToString ();
                }
            }
        }

        public string FormId => CrmId;

        public bool IsFormNotFieldParameter { get; set; } = false;

        public bool IsSelected => SelectedItem != null;
        /// <summary>
        /// Always the selection's ToString, unlike FormValue, so a Department displays its ToString
        /// text while submitting its Id; empty when nothing is chosen.
        /// </summary>
        public string SelectedItemText {
            get {
                switch (SelectedItem) {
                    case null:
                        return string.Empty;
                    default:
                        return SelectedItem.ToString ();
                }
            }
        }

        public string Name { get; set; }
        public string Hint { get; set; }
        public string CrmId { get; set; }
    }
}
