/*
 * Navigation data: the customer's language and the operator's language.
 */
namespace WELVIZO.Model
{
    public class ChatTranslationNavigationData
    {
        public string CustomerLanguage { get; set; }

        public string OperatorLanguage { get; set; }
    }
}
