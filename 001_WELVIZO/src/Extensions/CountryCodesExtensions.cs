using System.Collections.Generic;
using WELVIZO.Configuration;
using Newtonsoft.Json;

namespace WELVIZO.Extensions
{
    public static class CountryCodesExtensions
    {
        /// <summary>
        /// The countries and their calling codes from the app's resources.
        /// </summary>
        public static IEnumerable<CountryCode> GetCountryCodes()
        {
            return JsonConvert.DeserializeObject<List<CountryCode>>(CountryResources.CountryCallingCodeJson);
        }
    }
}
