/*
 * Build is the single factory for these view models. It picks a subclass from the field's type,
 * ignoring case, and copies the field's name, type and value. GetFilledFieldDetails turns the
 * edited state back into an EditableFieldDetails. Validity depends on the subclass: non-blank text
 * for most fields, and the ticked state for checkboxes.
 */
using WELVIZO.Model.ServiceObjects;
using MvvmCross.ViewModels;

namespace WELVIZO.ViewModels.FilterRelated.Details
{
    /// <summary>
    /// One field of a saved-filter form, edited by the operator. The kind of field comes from its
    /// type: "checkbox", "dropdown", "multiselect", anything else is a text box.
    /// </summary>
    public abstract class FieldDetailsViewModel : MvxNotifyPropertyChanged
    {
        private string _value;

        public string Name { get; private set; }

        public string Type { get; private set; }

        public string Value
        {
            get => _value;
            set
            {
                // HasValidatedWithSuccess is raised only when the value actually changed.
                if (SetProperty(ref _value, value))
                {
                    RaisePropertyChanged(nameof(HasValidatedWithSuccess));
                }
            }
        }

        public virtual bool HasValidatedWithSuccess => !string.IsNullOrWhiteSpace(Value);

        public EditableFieldDetails GetFilledFieldDetails()
        {
            return new EditableFieldDetails { Name = Name, Type = Type, Value = Value };
        }

        public static FieldDetailsViewModel Build(EditableFieldDetails field)
        {
            FieldDetailsViewModel viewModel;
            // A null type falls to the text box. "CheckBox" and "CHECKBOX" both match "checkbox".
            // Type is stored as given, so GetFilledFieldDetails returns the original casing.
            switch (field.Type?.ToLowerInvariant())
            {
                case "checkbox":
                    viewModel = new CheckboxFieldDetailsViewModel();
                    break;
                case "dropdown":
                    viewModel = new DropdownFieldDetailsViewModel();
                    break;
                case "multiselect":
                    viewModel = new MultiselectFieldDetailsViewModel();
                    break;
                default:
                    viewModel = new TextBoxFieldDetailsViewModel();
                    break;
            }

            viewModel.Name = field.Name;
            viewModel.Type = field.Type;
            // Writes the backing field directly instead of going through the setter, so building
            // raises no change notifications.
            viewModel._value = field.Value;
            return viewModel;
        }
    }

    /// <summary>
    /// This class and the two below add nothing to the base; they differ from it only in their
    /// runtime type.
    /// </summary>
    public class TextBoxFieldDetailsViewModel : FieldDetailsViewModel
    {
    }

    public class DropdownFieldDetailsViewModel : FieldDetailsViewModel
    {
    }

    public class MultiselectFieldDetailsViewModel : FieldDetailsViewModel
    {
    }

    /// <summary>
    /// A yes/no field; it counts as filled when it is ticked.
    /// </summary>
    public class CheckboxFieldDetailsViewModel : FieldDetailsViewModel
    {
        public bool IsChecked
        {
            // Ticked only when Value equals "True" exactly. A Value of "true", "1" or null reads
            // as unticked.
            get => Value == bool.TrueString;
            set
            {
                // Writes "True" or "False". The Value setter then raises HasValidatedWithSuccess,
                // and this line raises IsChecked.
                Value = value ? bool.TrueString : bool.FalseString;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// An unticked box is invalid even though its Value of "False" is non-blank.
        /// </summary>
        public override bool HasValidatedWithSuccess => IsChecked;
    }
}
