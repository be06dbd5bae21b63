using WELVIZO.Model.ApiResponses;

namespace WELVIZO.RestApi.Model.ApiResponses
{
    /// <summary>
    /// The fields a saved filter can have.
    /// </summary>
    public class FilterSettingsResponse : ApiResponseWithStatus<TicketFilterSettings>
    {
    }
}
