using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WELVIZO.Model.ServiceObjects
{
    /// <summary>
    /// A named value of a details screen. From the server the value may be any JSON (JTokenValue);
    /// Value is its text.
    /// </summary>
    public class DetailsProperty
    {
        private string _value;

        [JsonIgnore]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("value")]
        public JToken JTokenValue { get; set; }

        [JsonIgnore]
        public string Value
        {
            get => _value ?? (JTokenValue is JValue jValue ? jValue.ToString() : JTokenValue?.ToString());
            set => _value = value;
        }
    }
}
