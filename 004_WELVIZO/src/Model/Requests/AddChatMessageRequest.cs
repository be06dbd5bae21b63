using System;

namespace WELVIZO.Model.Requests
{
    /// <summary>
    /// A message the operator writes into a chat, with the languages to translate between when
    /// translation is on.
    /// </summary>
    public class AddChatMessageRequest
    {
        public string Content { get; set; }

        public DateTime CreatedUtcDate { get; set; }

        public bool IsTranslationSet { get; set; }

        public string CustomerLanguage { get; set; }

        public string OperatorLanguage { get; set; }
    }
}
