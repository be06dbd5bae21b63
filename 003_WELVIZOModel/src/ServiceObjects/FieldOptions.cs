/*
 * Holds one selectable option read from JSON, mapping "value" to Id and "name" to Value while
 * leaving the selection flag out of serialization. Selection changes raise PropertyChanged, and
 * ToggleSelectionState gives a command that flips the flag through the same notifying setter.
 */
using WELVIZO.Model.Annotations;
using System;
using System.ComponentModel;
using System.Windows.Input;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects
{
    public class FieldOptions : ISelectable, INotifyPropertyChanged

    { 
        [JsonProperty("value")]
        public String Id { get; set; }
        [JsonProperty("name")]
        public string Value { get; set; }

        private bool isSelected;
        [JsonIgnore]
        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }

            set
            {
                // Notifies only on a real change, so setting the same value again raises nothing.
                if (isSelected != value)
                {
                    this.isSelected = value;
                    this.OnPropertyChanged("IsSelected");
                }
            }
        }

        public override string ToString()
        {
            // Returns an empty string rather than null when no name was read.
            return Value ?? String.Empty;
        }

        private class ToggleSelectionCommand: ICommand
        {
            private readonly FieldOptions option;
            public event EventHandler CanExecuteChanged;

            public ToggleSelectionCommand(FieldOptions option)
            {
                this.option = option;
            }

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                // Reads the backing field but writes through the property, so each toggle still
                // raises PropertyChanged.
                option.IsSelected = !option.isSelected;
            }
        }
        public ICommand ToggleSelectionState
        {
            get
            {
                // Builds a new command object on every read of this property.
                return new ToggleSelectionCommand(this);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

      
    }
}
