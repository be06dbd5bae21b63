/*
 * Represents one row of a ticket list that views bind to: status, assignee name and selection
 * raise PropertyChanged only when their value changes, while Id, Subject and AssignedToId are
 * plain properties. FromDetails builds a row from a loaded TicketDetails, and OnSubjectChanged
 * lets a caller announce a Subject change after setting it, since Subject's own setter raises
 * nothing.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.Tickets
{
    /// <summary>
    /// A ticket as listed.
    /// </summary>
    public class Ticket : ISelectable, INotifyPropertyChanged
    {
        private bool _isSelected;
        private TicketStatus _ticketStatus;
        private string _assignedToName;

        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("subject")]
        public string Subject { get; set; }

        [JsonProperty("ticket_status")]
        public TicketStatus TicketStatus
        {
            get => _ticketStatus;
            set
            {
                if (_ticketStatus != value)
                {
                    _ticketStatus = value;
                    OnPropertyChanged();
                }
            }
        }

        [JsonProperty("assigned_to_id")]
        public int AssignedToId { get; set; }

        [JsonProperty("assigned_to_name")]
        public string AssignedToName
        {
            get => _assignedToName;
            set
            {
                if (_assignedToName != value)
                {
                    _assignedToName = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Kept out of JSON, so it reflects only local selection and starts false on every
        /// deserialized ticket.
        /// </summary>
        [JsonIgnore]
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Copies the five list fields from a TicketDetails; the notifying setters fire with no
        /// subscribers attached yet, so nothing observes them.
        /// </summary>
        public static Ticket FromDetails(TicketDetails details)
        {
            return new Ticket
            {
                Id = details.Id,
                Subject = details.Subject,
                TicketStatus = details.TicketStatus,
                AssignedToId = details.AssignedToId,
                AssignedToName = details.AssignedToName
            };
        }

        /// <summary>
        /// Subject has a plain setter, so a caller that edits it calls this afterwards to make
        /// bound views refresh.
        /// </summary>
        public void OnSubjectChanged()
        {
            OnPropertyChanged(nameof(Subject));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
