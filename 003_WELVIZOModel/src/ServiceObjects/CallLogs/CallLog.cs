/*
 * Holds one call-back request as deserialized from JSON and keeps list bindings current. Status
 * and IsSelected raise PropertyChanged only when their value really changes. The other properties
 * raise nothing, so after editing Title or Subtitle a caller must invoke OnTitleSubtitleChanged.
 * FromDetails builds an instance from a details response.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WELVIZO.Model.ServiceObjects.ResponseResults;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.CallLogs
{
    /// <summary>
    /// A call-back request as listed.
    /// </summary>
    public class CallLog : ISelectable, IUniqueId, INotifyPropertyChanged
    {
        private bool _isSelected;
        private CallLogStatus _status;

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("status")]
        public CallLogStatus Status
        {
            get => _status;
            set
            {
                // Skipping equal values avoids redundant change events for bound views.
                if (_status != value)
                {
                    _status = value;
                    OnPropertyChanged();
                }
            }
        }

        [JsonProperty("assigned_operator_id")]
        public int AssignedOperatorId { get; set; }

        [JsonProperty("assigned_operator_name")]
        public string AssignedOperatorName { get; set; }

        [JsonProperty("department_name")]
        public string DepartmentName { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("subtitle")]
        public string Subtitle { get; set; }

        [JsonProperty("country_code")]
        public string CountryCode { get; set; }

        [JsonProperty("timestamp")]
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Exposes Id under the unique-id name and is kept out of JSON.
        /// </summary>
        [JsonIgnore]
        public string UniqueId => Id;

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
        /// Delegates entirely to the response's BuildCallLog, so a null details argument throws
        /// NullReferenceException.
        /// </summary>
        public static CallLog FromDetails(CallLogDetailsResponse details)
        {
            return details.BuildCallLog();
        }

        public void OnTitleSubtitleChanged()
        {
            OnPropertyChanged(nameof(Title));
            OnPropertyChanged(nameof(Subtitle));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters call this without
        /// arguments.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
