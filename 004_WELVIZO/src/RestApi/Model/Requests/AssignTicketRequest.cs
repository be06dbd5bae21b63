/*
 * Body of an assignment with operator and department ids as strings. DepartamentId is sent under
 * the key "department_id".
 */
using Newtonsoft.Json;

namespace WELVIZO.RestApi.Model.Requests
{
    public class AssignTicketRequest
    {
        [JsonProperty("operator_id")]
        public string OperatorId { get; set; }

        [JsonProperty("department_id")]
        public string DepartamentId { get; set; }
    }
}
