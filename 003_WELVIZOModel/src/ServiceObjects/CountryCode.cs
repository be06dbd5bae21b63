using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace WELVIZO.Model.ServiceObjects
{
    /// <summary>
    /// A language a chat can be translated from or to; Name is its two-letter ISO code, e.g. "en".
    /// </summary>
    public class CountryCode
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public static IEnumerable<CountryCode> GetCountryList()
        {
            return CultureInfo.GetCultures(CultureTypes.NeutralCultures)
                .Where(x => x.TwoLetterISOLanguageName.Length == 2)
                .GroupBy(x => x.TwoLetterISOLanguageName)
                .Select(x => new CountryCode { Name = x.Key, DisplayName = x.First().EnglishName })
                .OrderBy(x => x.Name)
                .ToList();
        }

        public override bool Equals(object obj) => obj is CountryCode other && other.Name == Name;

        public override int GetHashCode() => Name?.GetHashCode() ?? 0;

        public override string ToString() => DisplayName ?? Name ?? string.Empty;
    }
}
