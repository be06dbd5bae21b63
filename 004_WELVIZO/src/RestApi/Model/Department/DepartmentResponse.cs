/*
 * Deserializes one department's id, name, description and email from snake_case keys; all are
 * strings and null when absent.
 */
using Newtonsoft.Json;

namespace WELVIZO.RestApi.Model.Department
{
    public class DepartmentResponse
    {
        [JsonProperty("department_id")]
        public string DepartmentId { get; set; }

        [JsonProperty("department_name")]
        public string DepartmentName { get; set; }

        [JsonProperty("department_description")]
        public string DepartmentDescription { get; set; }

        [JsonProperty("department_email")]
        public string DepartmentEmail { get; set; }
    }
}
