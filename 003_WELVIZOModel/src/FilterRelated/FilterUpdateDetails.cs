/*
 * Filter conditions whose selected tags are held as ISelectModel, written under "selected_tags".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WELVIZO.Model.FilterRelated
{
    public class FilterUpdateDetails : TicketFilterDetails
    {
        [JsonProperty("selected_tags")]
        public List<ISelectModel> SelectedTags { get; set; } = new List<ISelectModel>();
    }
}
