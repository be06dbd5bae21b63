/*
 * Deletes the filter shown by a TicketFilterDetailsViewModel through the filters API. The server's
 * success message is kept for SuccessToastContent, and OnSuccess closes the details view model
 * after the base handling.
 */
using System.Threading.Tasks;
using WELVIZO.Commands.BaseCommands;
using WELVIZO.Extensions;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.FilterRelated;

namespace WELVIZO.Commands.FilterRelated
{
    internal class RemoveFilterFromDetailsAsyncCommandBuilder : RestCallCommandBuilder
    {
        private readonly TicketFilterDetailsViewModel _viewModel;
        /// <summary>
        /// Set only by a successful ExecuteRestCall, and null until then, so SuccessToastContent
        /// has no text before a successful delete.
        /// </summary>
        private string receivedSuccessContentFromApi;

        public RemoveFilterFromDetailsAsyncCommandBuilder(TicketFilterDetailsViewModel viewModel, IRestService restService) : base(restService)
        {
            _viewModel = viewModel;
        }

        protected override void OnSuccess()
        {
            // The base handling runs first, and the details screen is closed only after it.
            base.OnSuccess();
            _viewModel.Close();
        }

        protected override async Task<Response> ExecuteRestCall(IRestService restService)
        {
            var response = (await restService.Execute<IFiltersApi, ApiResponseWithStatus>(api =>
                api.Delete(_viewModel.Filter.Id.ToString()))).BuildApplicationResponse();

            if (response.IsSuccess)
            {
                receivedSuccessContentFromApi = response.Results.Message;
            }
            return response;
        }

        /// <summary>
        /// Exposes the message captured from the API rather than a fixed text.
        /// </summary>
        protected override string SuccessToastContent => receivedSuccessContentFromApi;
    }
}
