using Newtonsoft.Json;

namespace WELVIZO.Model
{
    using ServiceObjects;

    public class SelectedTranslationCountries
    {
        [JsonConstructor]
        public SelectedTranslationCountries(CountryCode selectedFrom,
                                            CountryCode selectedTo)
        {
            MyLanguage = selectedFrom;
            CustomerLanguage = selectedTo;
        }

        /// <summary>
        /// Set only through the constructor: selectedFrom becomes MyLanguage, selectedTo becomes
        /// CustomerLanguage.
        /// </summary>
        public CountryCode MyLanguage { get; }

        public CountryCode CustomerLanguage { get;  }
    }
}
