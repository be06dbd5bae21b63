/*
 * Fetches visitor data over REST and assembles it into the objects used for visitor details and
 * chat screens. GetDetails makes three calls in sequence through the shared IRestService: general
 * details, call history, then navigation history. It stops at the first unsuccessful response and
 * returns it re-typed through CloneFailedResponse, so later calls are skipped. If all three
 * succeed, it merges their payloads into one navigation object tagged with the visitor id.
 * GetChatVisitorDetails repeats only the general-details call and picks named entries out of its
 * detail list. NullReferenceExceptions in GetDetails are rethrown wrapped with the visitor id and
 * a label naming the step that failed.
 */
using WELVIZO.Model.Navigation;
using WELVIZO.Model.ServiceObjects.Chat;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Model.Utilities;
using WELVIZO.Services.Authentication;
using WELVIZO.Services.Exceptions;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace WELVIZO.Services.Chat
{
    public class VisitorService
    {
        private readonly IRestService _restService;
        private readonly IAuthenticationService authenticationService;

        public VisitorService(IRestService restService, IAuthenticationService authenticationService)
        {
            _restService = restService;
            this.authenticationService = authenticationService;
        }

        public async Task<Response<VisitorDetailsNavigationData>> GetDetails(string visitorId)
        {
            // These are declared outside the try blocks so that each result stays in scope for the
            // final assembly step after all three calls.
            Response<Model.ApiResponses.LHApiResponse<Model.ServiceObjects.Visitor.VisitorGeneralDetails>> visitorDetails;
            Response<Model.ApiResponses.LHApiResponse<Model.ServiceObjects.Visitor.VisitorDetailsCallHistory>> callHistory;
            Response<Model.ApiResponses.LHApiResponse<IEnumerable<Model.ServiceObjects.Visitor.NavigationHistoryItem>>> navigationHistory;

            try
            {
                visitorDetails = await _restService.Execute<IVisitorsApi, Model.ApiResponses.LHApiResponse<Model.ServiceObjects.Visitor.VisitorGeneralDetails>>(api => api.GetDetails(visitorId)).ConfigureAwait(false);
                // A failed first call ends the method here. The caller receives that failure
                // carried over into the navigation-data response type, and the two history
                // requests are never sent.
                if (!visitorDetails.IsSuccess) return visitorDetails.CloneFailedResponse<VisitorDetailsNavigationData>();
            } catch (NullReferenceException ex) {
                // The "visitor_service_place" value differs in each of the four catch blocks:
                // get_details, get_call_history, get_nav_history and visitorDetailsNavigationData.
                // Only that value shows which step threw. A null visitorId is logged as an empty
                // string.
                throw new AppCenterLogWrappedException(ex, new Dictionary<string, string>
                        {
                            { "visitor_id", visitorId ?? string.Empty },
                            { "visitor_service_place", "get_details" }
                        });
            }

            try
            {
                // This runs only after the details call succeeded. The same visitorId is passed
                // unchanged to each endpoint.
                callHistory = await _restService.Execute<IVisitorsApi, Model.ApiResponses.LHApiResponse<Model.ServiceObjects.Visitor.VisitorDetailsCallHistory>>(api => api.GetCallHistory(visitorId)).ConfigureAwait(false);
                if (!callHistory.IsSuccess) return callHistory.CloneFailedResponse<VisitorDetailsNavigationData>();
            } catch (NullReferenceException ex) {
                throw new AppCenterLogWrappedException(ex, new Dictionary<string, string>
                        {
                            { "visitor_id", visitorId ?? string.Empty },
                            { "visitor_service_place", "get_call_history" }
                        });
            }

            try
            {
                // This runs only after both earlier calls succeeded, so reaching the assembly step
                // means all three responses report success.
                navigationHistory = await _restService.Execute<IVisitorsApi, Model.ApiResponses.LHApiResponse<IEnumerable<Model.ServiceObjects.Visitor.NavigationHistoryItem>>>(api => api.GetNavigationHistory(visitorId)).ConfigureAwait(false);
                if (!navigationHistory.IsSuccess) return navigationHistory.CloneFailedResponse<VisitorDetailsNavigationData>();
            } catch (NullReferenceException ex) {
                throw new AppCenterLogWrappedException(ex, new Dictionary<string, string>
                        {
                            { "visitor_id", visitorId ?? string.Empty },
                            { "visitor_service_place", "get_nav_history" }
                        });
            }

            VisitorDetailsNavigationData navigationData;
            try
            {
                // Details and Notes both come from the general-details payload's Data. The two
                // histories are passed as their whole payloads. A null anywhere along
                // Results.Payload.Data throws here, and the catch below wraps that exception.
                navigationData = new VisitorDetailsNavigationData(
                    visitorDetails.Results.Payload.Data.Details,
                    callHistory.Results.Payload,
                    navigationHistory.Results.Payload,
                    visitorDetails.Results.Payload.Data.Notes
                ) { Id = visitorId };
            }
            catch (NullReferenceException ex)
            {
                throw new AppCenterLogWrappedException(ex, new Dictionary<string, string>
                        {
                            { "visitor_id", visitorId ?? string.Empty },
                            { "visitor_service_place", "visitorDetailsNavigationData" }
                        });
            }

            // This wraps the assembled object in a Response built from a value.
            return new Response<VisitorDetailsNavigationData>(navigationData);
        }

        public async Task<Response<ChatVisitorDetails>> GetChatVisitorDetails(string forVisitorId)
        {
            // Unlike GetDetails, this call is not wrapped in a try. Exceptions from the request or
            // from reading the payload reach the caller unwrapped.
            var visitorDetails = await _restService.Execute<IVisitorsApi, Model.ApiResponses.LHApiResponse<Model.ServiceObjects.Visitor.VisitorGeneralDetails>>(api => api.GetDetails(forVisitorId)).ConfigureAwait(false);
            if (!visitorDetails.IsSuccess) return visitorDetails.CloneFailedResponse<ChatVisitorDetails>();
            var details = visitorDetails.Results.Payload.Data.Details;
            // Entries are matched by exact, case-sensitive name, and the first match wins if a
            // name repeats. A missing "chat details" entry yields an error response instead of
            // throwing.
            var chatDetailsProperty = details.FirstOrDefault(x => x.Name == "chat details");
            if (chatDetailsProperty == null) return new Response<ChatVisitorDetails>()
                                     .AddErrorMessage("Chat details can not be retrieved.");

            // Only the first element of the "chat details" array is read, and any further elements
            // are ignored.
            var chatDetails = ((chatDetailsProperty.JTokenValue as Newtonsoft.Json.Linq.JArray)[0]
                as Newtonsoft.Json.Linq.JObject);


            // Each visitor field is optional. The null-conditional chain turns a missing entry or
            // a null token into a null value instead of an exception.
            var visitorId = details.FirstOrDefault(x => x.Name == "id")?.JTokenValue?.ToObject<string>();
            var visitorFullName = details.FirstOrDefault(x => x.Name == "full_name")?.JTokenValue?.ToObject<string>();
            var visitorEmail = details.FirstOrDefault(x => x.Name == "email")?.JTokenValue?.ToObject<string>();
            // This gives a nullable PersonStatus. GetValueOrDefault below turns a missing status
            // into the enum's default value.
            var visitorStatus = details.FirstOrDefault(x => x.Name == "current_status")?.JTokenValue?.ToObject<PersonStatus>();
            var visitorHostName = details.FirstOrDefault(x => x.Name == "hostname")?.JTokenValue?.ToObject<string>();
            var visitorImageUrl = details.FirstOrDefault(x => x.Name == "image_url")?.JTokenValue?.ToObject<string>();
            var visitorIpAddress = details.FirstOrDefault(x => x.Name == "ip_address")?.JTokenValue?.ToObject<string>();
            var visitorCountryCode = details.FirstOrDefault(x => x.Name == "country name")?.JTokenValue?.ToObject<string>();

            // The four chat fields are read straight from the JObject indexer without null checks,
            // so these keys must be present in the first "chat details" element.
            return new Response<ChatVisitorDetails>(new ChatVisitorDetails()
            {
                OperatorId = chatDetails["operator_id"].ToObject<int>(),
                ChatState = chatDetails["chat_state"].ToObject<string>(),
                ChatSessionId = chatDetails["chat_session_id"].ToObject<string>(),
                ChatStateId = chatDetails["chat_state_id"].ToObject<int>(),
                VisitorId = visitorId,
                VisitorFullName = visitorFullName,
                VisitorEmail = visitorEmail,
                VisitorStatus = visitorStatus.GetValueOrDefault(),
                VisitorHostName = visitorHostName,
                VisitorImageUrl = visitorImageUrl,
                VisitorIpAddress = visitorIpAddress,
                VisitorCountryCode = visitorCountryCode
            });
        }
    }
}
