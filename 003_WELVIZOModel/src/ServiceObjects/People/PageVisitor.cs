/*
 * Maps a website visitor from JSON for a bound visitor list. CurrentStatus and IsSelected raise
 * PropertyChanged only when their value changes, so status updates refresh rows while the other
 * properties raise nothing. CurrentOperatorId is kept out of JSON and is never set by
 * deserialization.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.People
{
    /// <summary>
    /// A visitor on the website. An empty ChatSessionId means no chat; ChatOperatorId "0" means the
    /// chat waits to be accepted.
    /// </summary>
    public class PageVisitor : ISelectable, INotifyPropertyChanged
    {
        private bool _isSelected;
        private PersonStatus _currentStatus;

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("full_name")]
        public string FullName { get; set; }

        [JsonProperty("current_page")]
        public string CurrentPage { get; set; }

        [JsonProperty("chat_session_id")]
        public string ChatSessionId { get; set; }

        [JsonProperty("chat_operator_id")]
        public string ChatOperatorId { get; set; }

        [JsonProperty("chat_state")]
        public VisitorChatState ChatState { get; set; }

        [JsonProperty("current_status")]
        public PersonStatus CurrentStatus
        {
            get => _currentStatus;
            set
            {
                // Equal values return early, so repeated status updates raise no event.
                if (_currentStatus != value)
                {
                    _currentStatus = value;
                    OnPropertyChanged();
                }
            }
        }

        [JsonIgnore]
        public string CurrentOperatorId { get; set; }

        [JsonIgnore]
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // An unchanged selection raises no event.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the property name, for example CurrentStatus when called from
        /// that setter.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
