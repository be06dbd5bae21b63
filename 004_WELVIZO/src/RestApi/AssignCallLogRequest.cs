using Newtonsoft.Json;

namespace WELVIZO.RestApi
{
    /// <summary>
    /// Body for reassigning a call log; the JSON names must match the server's keys.
    /// </summary>
    public class AssignCallLogRequest
    {
        /// <summary>
        /// The empty constructor allows the JSON library to create an instance before setting the
        /// properties.
        /// </summary>
        public AssignCallLogRequest()
        {
        }

        /// <summary>
        /// New assigned user operator id
        /// </summary>
        [JsonProperty("operator_id")]
        public string AssignedOperatorId { get; set; }

        /// <summary>
        /// New assigned user department id
        /// </summary>
        [JsonProperty("dept")]
        public string DepartmentId { get; set; }
    }
}
