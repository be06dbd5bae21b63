using System.Collections.Generic;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.FieldDetails
{
    /// <summary>
    /// The content of a saved filter: its fields with the values they were filled with.
    /// </summary>
    public class FilledFieldDetailsPayload
    {
        [JsonProperty("field_details")]
        public List<EditableFieldDetails> FieldDetails { get; set; }
    }
}
