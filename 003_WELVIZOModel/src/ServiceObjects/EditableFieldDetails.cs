using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects
{
    /// <summary>
    /// A field of the add/edit filter form: its name and input type (e.g. "textbox").
    /// </summary>
    public class EditableFieldDetails
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
