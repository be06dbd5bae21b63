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
            CustomerLanguage = selectedFrom;
            MyLanguage = selectedTo;
        }

        /// <summary>
        /// Set only through the constructor: selectedFrom (the customer's language) becomes
        /// CustomerLanguage, selectedTo becomes MyLanguage.
        /// </summary>
        public CountryCode MyLanguage { get; }

        public CountryCode CustomerLanguage { get;  }
    }
}
