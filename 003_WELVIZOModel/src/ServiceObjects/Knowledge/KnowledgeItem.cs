/*
 * Maps a knowledge-base article from JSON. No property raises PropertyChanged on its own. After
 * editing Title or Question, a caller invokes OnTitleChanged, which raises both names so bound
 * views refresh.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.Knowledge
{
    /// <summary>
    /// A knowledge-base article.
    /// </summary>
    public class KnowledgeItem : INotifyPropertyChanged
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("question")]
        public string Question { get; set; }

        [JsonProperty("answer")]
        public string Answer { get; set; }

        [JsonProperty("views")]
        public int Views { get; set; }

        /// <summary>
        /// Nullable, so an article without a rating stays null instead of becoming 0.
        /// </summary>
        [JsonProperty("rating")]
        public double? Rating { get; set; }

        [JsonProperty("link")]
        public string Link { get; set; }

        /// <summary>
        /// Starts as an empty list, so an article whose reply omits tags can still be enumerated
        /// without a null check.
        /// </summary>
        [JsonProperty("tags")]
        public IEnumerable<string> Tags { get; set; } = new List<string>();

        public void OnTitleChanged()
        {
            OnPropertyChanged(nameof(Title));
            OnPropertyChanged(nameof(Question));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
