/*
 * Models a multi-choice form field whose options are FormWindowOption objects, each carrying its
 * own IsSelected flag. The form holds no selection of its own: FormValue, IsSelected and
 * SelectedItemText all scan Items on every read. This class does not listen to the options, so
 * after their flags change a caller must call OnSelectedTextChanged for bound text to refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using WELVIZO.Model.Annotations;
using WELVIZO.Model.ServiceObjects;

namespace WELVIZO.Model.AddForm {
    public class SelectListItemForm:INotifyPropertyChanged,IFormField, IUniqueId {
        private IList<FormWindowOption> _items;

        public IList<FormWindowOption> Items {
            get => _items;
            set {
                if (_items != value) {
                    _items = value;
                    OnPropertyChanged();
                    OnPropertyChanged(nameof(SelectedItemText));
                }
            }
        }

        /// <summary>
        /// Raises only SelectedItemText; IsSelected and FormValue are not announced.
        /// </summary>
        public void OnSelectedTextChanged () {
            OnPropertyChanged (nameof (SelectedItemText));
        }

        /// <summary>
        /// Joins the selected options' Values in list order with Environment.NewLine between them;
        /// with A and C selected out of A, B, C it gives A, a newline, then C. No selection gives
        /// an empty string, while a null Items gives null.
        /// </summary>
        public string FormValue {
            get {
                if (Items==null)
                    return null;
                switch (Items) {
                    case IEnumerable<FormWindowOption> allItems: {
                            var stringBuilder = new StringBuilder ();
                            var selectedItems = allItems.Where (x => x.IsSelected).ToList ();
                            if (selectedItems.Any ()) {
                                stringBuilder.Append (selectedItems.FirstOrDefault ().Value);
                            }
                            foreach (var formWindowOption in selectedItems.Skip (1)) {
                                stringBuilder.Append ($"{Environment.NewLine}{formWindowOption.Value}");
                            }

                            return stringBuilder.ToString ();
                        }
                    default:
                        return null;
                }
            }
        }

        public string FormId => CrmId;

        public bool IsFormNotFieldParameter { get; set; }

        public bool IsSelected {
            get {
                if (Items != null) {
                    // ReSharper disable once PossibleMultipleEnumeration
                    return Items.Cast<FormWindowOption> ().Any (x => x.IsSelected);
                }

                return false;
            }
        }
        /// <summary>
        /// Same selection as FormValue but joined with a comma and space, so A and C give "A, C"; a
        /// null Items gives an empty string rather than null.
        /// </summary>
        public string SelectedItemText {
            get {
                if (Items==null)
                    return string.Empty;
                var stringBuilder = new StringBuilder();
                var selectedItems = Items.Where(x => x.IsSelected).ToList();
                if (selectedItems.Any())
                {
                    stringBuilder.Append(selectedItems.FirstOrDefault().Value);
                }
                foreach (var formWindowOption in selectedItems.Skip(1))
                {
                    stringBuilder.Append($", {formWindowOption.Value}");
                }

                return stringBuilder.ToString();
            }
        }

        public string Name { get; set; }
        public string Hint { get; set; }
        public string CrmId { get; set; }
        /// <summary>
        /// IsSingleSelect is only stored; the joins above include every selected option regardless
        /// of it.
        /// </summary>
        public bool IsSingleSelect { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged ([CallerMemberName] string propertyName = null) {
            PropertyChanged?.Invoke (this, new PropertyChangedEventArgs (propertyName));
        }

        public string UniqueId => Name;
    }
}
