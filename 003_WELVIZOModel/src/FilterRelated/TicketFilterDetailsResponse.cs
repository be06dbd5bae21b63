/*
 * Filter conditions whose tags are the concrete SelectModel, which Json.NET can create when
 * reading "selected_tags".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WELVIZO.Model.FilterRelated
{
    public class TicketFilterDetailsResponse : TicketFilterDetails
    {
        [JsonProperty("selected_tags")]
        public List<SelectModel> SelectedTags { get; set; } = new List<SelectModel>();
    }
}
