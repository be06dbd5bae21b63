using Newtonsoft.Json;

namespace WELVIZO.Extensions
{
    /// <summary>
    /// A country with its telephone calling code (without the plus).
    /// </summary>
    public class CountryCode
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("dial_code")]
        public string DialCode { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonIgnore]
        public string CallingCode => DialCode?.TrimStart('+').Replace(" ", string.Empty);

        public override string ToString() => $"{Name} ({DialCode})";
    }
}
