/*
 * Models a form field whose value is a chosen Agent, shaped like the other IFormField classes:
 * FormValue is the agent's Id, or null when none is chosen, and UniqueId reuses Name. Setting
 * AssignedOperator raises change events for itself and for the computed SelectedItemText and
 * IsSelected, so bound views refresh all three. The command passed to the constructor is only
 * stored and exposed as AssignOperator.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WELVIZO.Model.Annotations;
using WELVIZO.Model.ServiceObjects.People;
using MvvmCross.Commands;

namespace WELVIZO.Model.AddForm {
    public class AssignOperatorForm:INotifyPropertyChanged,IFormField, IUniqueId {
        private Agent _assignedOperator;
        public string FormId { get; set; } = string.Empty;

        public Agent AssignedOperator {
            get => _assignedOperator;
            set {
                // Events fire only when the new value differs by !=, so reassigning the same agent
                // raises nothing.
                if (_assignedOperator!=value) {
                    _assignedOperator = value;
                    OnPropertyChanged();
                    OnPropertyChanged(nameof(SelectedItemText));
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        public bool IsSelected => AssignedOperator != null;

        public string FormValue => AssignedOperator?.Id;

        public string SelectedItemText {
            get {
                // Interpolation uses the agent's ToString; with no agent the text is empty rather
                // than null.
                return null!=AssignedOperator ? $"{AssignedOperator}" : string.Empty;
            }
        }

        public string Name { get; set; } = "Assigned Operator";
        public string Hint { get; set; } = "tap to assign operator";

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsFormNotFieldParameter { get; set; } = true;

        public AssignOperatorForm (MvxCommand assignOperator) {
            AssignOperator = assignOperator;
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged ([CallerMemberName] string propertyName = null) {
            PropertyChanged?.Invoke (this, new PropertyChangedEventArgs (propertyName));
        }
        public string UniqueId => Name;

        public MvxCommand AssignOperator { get; }
    }
}
