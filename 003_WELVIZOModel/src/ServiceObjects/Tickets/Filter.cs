/*
 * Holds a saved filter for a selectable list, built from a FilterResponse, a VisitorsFilter or
 * another Filter, and raises PropertyChanged only when IsSelected actually changes so bound views
 * refresh. Only the copy constructor carries selection over; the other two start unselected.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.Tickets
{
    /// <summary>
    /// A saved filter of a tab as the app keeps it, with its selection state.
    /// </summary>
    public class Filter : ISelectable, INotifyPropertyChanged
    {
        private bool _isSelected;

        public Filter()
        {
        }

        /// <summary>
        /// FilterResponse supplies no selection, so a filter built this way starts unselected.
        /// </summary>
        public Filter(FilterResponse response)
        {
            Id = response.Id;
            Name = response.Name;
            IsApplicationDefaultFilter = response.IsApplicationDefaultFilter;
        }

        /// <summary>
        /// VisitorsFilter has no default flag, so IsApplicationDefaultFilter stays false.
        /// </summary>
        public Filter(VisitorsFilter filter)
        {
            Id = filter.Id;
            Name = filter.Name;
        }

        public Filter(Filter filter)
        {
            Id = filter.Id;
            Name = filter.Name;
            IsApplicationDefaultFilter = filter.IsApplicationDefaultFilter;
            // Goes through the notifying setter, but the new instance has no subscribers yet, so
            // the event reaches no one.
            IsSelected = filter.IsSelected;
        }

        /// <summary>
        /// Lets callers write (Filter)response; it simply runs the FilterResponse constructor.
        /// </summary>
        public static explicit operator Filter(FilterResponse response) => new Filter(response);

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("is_application_default_filter")]
        public bool IsApplicationDefaultFilter { get; set; }

        [JsonProperty("is_selected")]
        public bool IsSelected
        {
            get => _isSelected;
            // Unlike Id and Name, this setter notifies, and only on a real change; setting the
            // same value twice raises one event at most.
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
