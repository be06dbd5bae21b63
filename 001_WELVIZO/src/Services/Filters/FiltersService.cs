/*
 * Fetches the operator's ticket, visitor, call log and FAQ filter lists at the same time through
 * the REST service, turns each into Filter objects, caches them in storage and returns them
 * bundled in one TabListsFilters response. Each fetcher replaces a failed or empty response, or a
 * 500 ApiException, with a single "All" filter that has an empty Id, so every returned list holds
 * at least one entry. ClearFilters removes the same four cache keys that UpdateFilters writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using WELVIZO.Configuration.Constants;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.Model.Utilities;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.Services.Storage;
using Refit;

namespace WELVIZO.Services.Filters
{
    public class FiltersService : IFiltersService
    {
        private readonly IRestService _restService;

        private readonly IStorageService _storageService;

        public FiltersService(IRestService restService, IStorageService storageService)
        {
            _restService = restService;

            _storageService = storageService;
        }

        /// <summary>
        /// Starts all four requests before awaiting any, so the total wait follows the slowest one.
        /// An ApiException with a status other than 500 is not caught by the fetchers, so
        /// Task.WhenAll rethrows it here and nothing is stored.
        /// </summary>
        public async Task<Response<TabListsFilters>> UpdateFilters(string currentOperatorId)
        {
            var ticketFiltersTask = GetTicketFilters(currentOperatorId);
            var visitorFiltersTask = GetVisitorFilters(currentOperatorId);
            var callsFiltersTask = GetCallLogFilters(currentOperatorId);
            var faqFiltersTask = GetFaqFilters(currentOperatorId);

            await Task.WhenAll(ticketFiltersTask, visitorFiltersTask, callsFiltersTask, faqFiltersTask);

            // Reading Result cannot block here because WhenAll has already completed every task.
            // Ticket filters keep the server's order, while the other three are sorted by Id, so
            // an empty-Id default sorts first.
            var ticketFilters = ticketFiltersTask.Result;
            var visitorFilters = visitorFiltersTask.Result.OrderBy(x => x.Id).ToList();
            var callsFilters = callsFiltersTask.Result.OrderBy(x => x.Id).ToList();
            var faqFilters = faqFiltersTask.Result.OrderBy(x => x.Id).ToList();

            // Each list is stored under its own key, and ClearFilters deletes these same four
            // keys.
            _storageService.Store(AkavacheKeys.TicketFiltersCacheKey, ticketFilters);
            await _storageService.Store(AkavacheKeys.VisitorsFiltersCacheKey, visitorFilters);
            await _storageService.Store(AkavacheKeys.CallLogFiltersCacheKey, callsFilters);
            await _storageService.Store(AkavacheKeys.FAQFiltersCacheKey, faqFilters);

            return new Response<TabListsFilters>(new TabListsFilters { TicketFilters = ticketFilters, VisitorsFilters = visitorFilters, CallLogFilters = callsFilters, FaqFilters = faqFilters });
        }

        /// <summary>
        /// Returns the server's filters mapped into Filter, or a one-item default list. The Select
        /// is lazy, so each Filter is built only when the result is enumerated.
        /// </summary>
        private async Task<IEnumerable<Filter>> GetTicketFilters(string currentOperatorId)
        {
            try
            {
                var response = await _restService.Execute<ITicketsApi, LHApiResponse<IEnumerable<FilterResponse>>>(api => api.GetFilters(currentOperatorId, new System.Threading.CancellationToken()));

                // Short-circuiting means Payload is only inspected when IsSuccess is true. An
                // empty payload is treated the same as a failed call.
                if (!response.IsSuccess || !response.Results.Payload.Any())
                {
                    response = new Response<LHApiResponse<IEnumerable<FilterResponse>>>(new LHApiResponse<IEnumerable<FilterResponse>> { Payload = new List<FilterResponse> { CreateDefaultFilterResponse() } });
                }

                return response.Results.Payload.Select(x => new Filter(x));
            }
            catch (ApiException exception) when (exception.StatusCode == HttpStatusCode.InternalServerError) // this is the dirty way for the tickets api
            {
                return new List<Filter> { new Filter(CreateDefaultFilterResponse()) };
            }
        }

        private async Task<IEnumerable<Filter>> GetVisitorFilters(string operatorId)
        {
            try
            {
                // Follows the same pattern as the ticket fetch, but calls the visitors API, whose
                // payload items are VisitorsFilter.
                var response = await _restService.Execute<IVisitorsApi, LHApiResponse<IEnumerable<VisitorsFilter>>>(api => api.GetFilters(operatorId, new System.Threading.CancellationToken()));

                if (!response.IsSuccess || !response.Results.Payload.Any())
                {
                    // This fallback comes from CreateDefaultVisitorResponse, so it does not set
                    // IsApplicationDefaultFilter.
                    response = new Response<LHApiResponse<IEnumerable<VisitorsFilter>>>(new LHApiResponse<IEnumerable<VisitorsFilter>> { Payload = new List<VisitorsFilter> { CreateDefaultVisitorResponse() } });
                }

                return response.Results.Payload.Select(x => new Filter(x));
            }
            catch (ApiException exception) when (exception.StatusCode == HttpStatusCode.InternalServerError)
            {
                // On a 500 the fallback is built from CreateDefaultFilterResponse instead, so here
                // IsApplicationDefaultFilter is true.
                return new List<Filter> { new Filter(CreateDefaultFilterResponse()) };
            }
        }

        private async Task<IEnumerable<Filter>> GetCallLogFilters(string currentOperatorId)
        {
            try
            {
                var response = await _restService.Execute<ICallLogsApi, LHApiResponse<IEnumerable<FilterResponse>>>(api => api.GetFilters(currentOperatorId, new System.Threading.CancellationToken()));

                if (!response.IsSuccess || !response.Results.Payload.Any())
                {
                    // This inline "All" filter leaves IsApplicationDefaultFilter unset, while the
                    // 500 path below uses CreateDefaultFilterResponse, which sets it.
                    response = new Response<LHApiResponse<IEnumerable<FilterResponse>>>(new LHApiResponse<IEnumerable<FilterResponse>> { Payload = new List<FilterResponse> { new FilterResponse { Id = string.Empty, Name = "All" } } });
                }

                return response.Results.Payload.Select(x => new Filter(x));
            }
            catch (ApiException exception) when (exception.StatusCode == HttpStatusCode.InternalServerError)
            {
                return new List<Filter> { new Filter(CreateDefaultFilterResponse()) };
            }
        }

        private async Task<IEnumerable<Filter>> GetFaqFilters(string operatorId)
        {
            try
            {
                // FAQ filters come from the knowledge API's GetKnowledgeFilters call rather than a
                // GetFilters method.
                var response = await _restService.Execute<IKnowledgeApi, LHApiResponse<IEnumerable<FilterResponse>>>(api => api.GetKnowledgeFilters(operatorId, new System.Threading.CancellationToken()));

                if (!response.IsSuccess || !response.Results.Payload.Any())
                {
                    // This inline fallback matches the call log one, with an empty Id, the name
                    // "All" and no default flag.
                    response = new Response<LHApiResponse<IEnumerable<FilterResponse>>>(new LHApiResponse<IEnumerable<FilterResponse>> { Payload = new List<FilterResponse> { new FilterResponse { Id = string.Empty, Name = "All" } } });
                }

                return response.Results.Payload.Select(x => new Filter(x));
            }
            catch (ApiException exception) when (exception.StatusCode == HttpStatusCode.InternalServerError)
            {
                return new List<Filter> { new Filter(CreateDefaultFilterResponse()) };
            }
        }

        /// <summary>
        /// The only builder here that sets IsApplicationDefaultFilter. It is used by the ticket
        /// fallbacks and by every 500 handler.
        /// </summary>
        private FilterResponse CreateDefaultFilterResponse()
        {
            return new FilterResponse { Id = string.Empty, Name = "All", IsApplicationDefaultFilter = true };
        }

        /// <summary>
        /// Builds the visitor default with an empty Id and the name "All".
        /// </summary>
        private VisitorsFilter CreateDefaultVisitorResponse()
        {
            return new VisitorsFilter { Id = string.Empty, Name = "All" };
        }

        /// <summary>
        /// Issues the four Delete calls one after another and returns an already completed task.
        /// </summary>
        public Task ClearFilters()
        {
            _storageService.Delete(AkavacheKeys.TicketFiltersCacheKey);
            _storageService.Delete(AkavacheKeys.VisitorsFiltersCacheKey);
            _storageService.Delete(AkavacheKeys.CallLogFiltersCacheKey);
            _storageService.Delete(AkavacheKeys.FAQFiltersCacheKey);

            return Task.FromResult(true);
        }
    }
}
