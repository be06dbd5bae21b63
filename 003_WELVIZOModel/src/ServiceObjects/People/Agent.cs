/*
 * Maps an operator from JSON and tracks its live state for bound lists. IsOnline, IsChatting,
 * IsSelected and IsLoggingOutInProgress go through SetField, which raises PropertyChanged only on
 * a real change. The other properties raise nothing, and OnNameChanged refreshes Fullname by hand.
 * Status may be absent, in which case PersonAdapter derives one from IsOnline.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using WELVIZO.Model.ServiceObjects.DepartamentRelated;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.People
{
    /// <summary>
    /// An operator. Department is the one the agent is listed under on a screen, set by the app.
    /// </summary>
    public class Agent : ISelectable, INotifyPropertyChanged
    {
        private bool _isOnline;
        private bool _isChatting;
        private bool _isSelected;
        private bool _isLoggingOutInProgress;

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("fullname")]
        public string Fullname { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("image_url")]
        public string ImageUrl { get; set; }

        /// <summary>
        /// Nullable, so a reply without status leaves it null and readers can fall back to
        /// IsOnline.
        /// </summary>
        [JsonProperty("status")]
        public PersonStatus? Status { get; set; }

        [JsonProperty("is_admin")]
        public bool IsAdmin { get; set; }

        [JsonProperty("timezone_offset")]
        public double TimezoneOffset { get; set; }

        /// <summary>
        /// Departments and Permissions start empty, so a reply missing them yields no null.
        /// </summary>
        [JsonProperty("departments")]
        public IEnumerable<Department> Departments { get; set; } = Enumerable.Empty<Department>();

        [JsonProperty("permissions")]
        public IEnumerable<string> Permissions { get; set; } = Enumerable.Empty<string>();

        [JsonProperty("is_online")]
        public bool IsOnline
        {
            get => _isOnline;
            set => SetField(ref _isOnline, value);
        }

        [JsonProperty("is_chatting")]
        public bool IsChatting
        {
            get => _isChatting;
            set => SetField(ref _isChatting, value);
        }

        /// <summary>
        /// Not filled by deserialization; it stays null until assigned.
        /// </summary>
        [JsonIgnore]
        public Department Department { get; set; }

        [JsonIgnore]
        public bool IsSelected
        {
            get => _isSelected;
            set => SetField(ref _isSelected, value);
        }

        [JsonIgnore]
        public bool IsLoggingOutInProgress
        {
            get => _isLoggingOutInProgress;
            set => SetField(ref _isLoggingOutInProgress, value);
        }

        /// <summary>
        /// Falls back to an empty string when Fullname is null.
        /// </summary>
        public override string ToString()
        {
            return Fullname ?? string.Empty;
        }

        /// <summary>
        /// Needed because Fullname is an auto-property that raises no change of its own.
        /// </summary>
        public void OnNameChanged()
        {
            OnPropertyChanged(nameof(Fullname));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// EqualityComparer&lt;T&gt;.Default compares bools by value, so setting true over true
        /// returns early. CallerMemberName supplies the property name for the event, for example
        /// IsOnline from its setter.
        /// </summary>
        private void SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }

            field = value;
            OnPropertyChanged(propertyName);
        }
    }
}
