/*
 * Models a free-text form field whose FormValue is exactly the entered text and whose FormId
 * mirrors CrmId.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WELVIZO.Model.Annotations;

// ReSharper disable ExplicitCallerInfoArgument

namespace WELVIZO.Model.AddForm {
    public sealed class TextFieldForm:INotifyPropertyChanged,IFormField, IUniqueId {
        private string _enteredText;
        public string EnteredText {
            get => _enteredText;
            set {
                // Ordinal string comparison, so a change of case counts as a change; IsSelected is
                // re-announced because it depends on the text.
                if (_enteredText!=value) {
                    _enteredText = value;
                    OnPropertyChanged();
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        /// <summary>
        /// An empty string counts as not selected, although FormValue still returns it.
        /// </summary>
        public bool IsSelected => !string.IsNullOrEmpty (EnteredText);

        public string FormValue => EnteredText;

        public string FormId => CrmId;

        /// <summary>
        /// Get-only with no initializer and no constructor, so it is always false.
        /// </summary>
        public bool IsFormNotFieldParameter { get; }
        public string Name { get; set; }
        public string Hint { get; set; }
        public string CrmId { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string UniqueId => Name;
    }
}
