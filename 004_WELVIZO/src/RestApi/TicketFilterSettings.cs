/*
 * Holds a settable sequence of EditableFieldDetails entries, which stays null until assigned.
 */
using System.Collections.Generic;
using WELVIZO.Model.ServiceObjects;
using Newtonsoft.Json;

namespace WELVIZO.RestApi
{
    public class TicketFilterSettings
    {
        public IEnumerable<EditableFieldDetails> Fields { get; set; }
    }
}
