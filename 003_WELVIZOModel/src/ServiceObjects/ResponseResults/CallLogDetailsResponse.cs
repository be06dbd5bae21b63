/*
 * Deserializes a call-back's detail payload with Newtonsoft.Json, mapping snake_case keys onto
 * properties, and can reduce it to the smaller CallLog shape through BuildCallLog. Collection
 * properties start as empty lists, so a payload that omits them leaves them enumerable rather than
 * null; an explicit JSON null still overwrites them. HasLaunchedFromPush is never read from or
 * written to JSON and changes only when code holding the object sets it.
 */
using System;
using System.Collections.Generic;
using WELVIZO.Model.ServiceObjects.CallLogs;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.ResponseResults
{
    /// <summary>
    /// A call-back with its fields, notes and history.
    /// </summary>
    public class CallLogDetailsResponse
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("department_id")]
        public string DepartmentId { get; set; }

        [JsonProperty("department_name")]
        public string DepartmentName { get; set; }

        [JsonProperty("status")]
        public CallLogStatus Status { get; set; }

        /// <summary>
        /// An int, unlike the string Id and DepartmentId, so a missing key leaves it at 0.
        /// </summary>
        [JsonProperty("assigned_operator_id")]
        public int AssignedOperatorId { get; set; }

        [JsonProperty("assigned_operator_name")]
        public string AssignedOperatorName { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("subtitle")]
        public string Subtitle { get; set; }

        [JsonProperty("country_code")]
        public string CountryCode { get; set; }

        [JsonProperty("timestamp")]
        public DateTime Timestamp { get; set; }

        [JsonProperty("tags")]
        public IEnumerable<string> Tags { get; set; } = new List<string>();

        [JsonProperty("call_details")]
        public IEnumerable<CallLogDetailProperty> CallDetails { get; set; } = new List<CallLogDetailProperty>();

        [JsonProperty("notes")]
        public IEnumerable<CallLogNote> Notes { get; set; } = new List<CallLogNote>();

        [JsonProperty("call_history")]
        public IEnumerable<CallLogHistory> CallHistory { get; set; } = new List<CallLogHistory>();

        /// <summary>
        /// Excluded from JSON, so it stays false after deserializing until a caller sets it.
        /// </summary>
        [JsonIgnore]
        public bool HasLaunchedFromPush { get; set; }

        /// <summary>
        /// Copies only the summary fields into a new CallLog; DepartmentId, tags, call details,
        /// notes, history and HasLaunchedFromPush are not carried over.
        /// </summary>
        public CallLog BuildCallLog()
        {
            return new CallLog
            {
                Id = Id,
                Status = Status,
                AssignedOperatorId = AssignedOperatorId,
                AssignedOperatorName = AssignedOperatorName,
                DepartmentName = DepartmentName,
                Title = Title,
                Subtitle = Subtitle,
                CountryCode = CountryCode,
                Timestamp = Timestamp
            };
        }
    }
}
