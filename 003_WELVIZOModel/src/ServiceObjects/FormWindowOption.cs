/*
 * Maps one choice of a form selector. ToString returns its label as display text, or an empty
 * string when Label is null.
 */
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects
{
    public class FormWindowOption
    {
        [JsonProperty("label")]
        public string Label { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("is_selected")]
        public bool IsSelected { get; set; }

        public override string ToString()
        {
            return Label ?? string.Empty;
        }
    }
}
