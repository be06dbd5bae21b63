/*
 * Maps a department from JSON and tracks its selection for list binding. Identity rests on Id
 * alone: Equals and GetHashCode both use it, so copies of one department collapse in sets,
 * dictionaries and grouping. Only IsSelected raises PropertyChanged by itself. After changing Name
 * or Description, a caller invokes OnTitleSubtitleChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.DepartamentRelated
{
    public class Department : ISelectable, INotifyPropertyChanged
    {
        private bool _isSelected;

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        /// <summary>
        /// Each agent carries its own copy of its department; copies with one id are one
        /// department (agents are grouped by it).
        /// </summary>
        public override bool Equals(object obj)
        {
            // Two departments with null Ids count as equal, which matches the hash of 0 below.
            return obj is Department department && department.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id?.GetHashCode() ?? 0;
        }

        [JsonIgnore]
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // An unchanged value raises no event.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged();
                }
            }
        }

        public void OnTitleSubtitleChanged()
        {
            OnPropertyChanged(nameof(Name));
            OnPropertyChanged(nameof(Description));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Falls back to an empty string when Name is null, so display code gets no null.
        /// </summary>
        public override string ToString()
        {
            return Name ?? string.Empty;
        }
    }
}
