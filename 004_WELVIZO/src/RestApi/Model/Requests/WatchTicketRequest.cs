/*
 * Refit names these fields "operator_id" and "watch" through AliasAs rather than JSON attributes.
 */
using Refit;

namespace WELVIZO.RestApi.Model.Requests
{
    public class WatchTicketRequest
    {
        [AliasAs("operator_id")]
        public string OperatorId { get; set; }

        [AliasAs("watch")]
        public bool Watch { get; set; }
    }
}
