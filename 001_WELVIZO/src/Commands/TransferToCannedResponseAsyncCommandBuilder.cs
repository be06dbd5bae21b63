/*
 * Fetches the canned response sets through the REST service and, on success, opens the canned
 * response set list screen from the chat view model. The fetched sets go to that screen as its
 * navigation data. Only the REST call and the success step are overridden here.
 */
using System.Threading.Tasks;
using WELVIZO.Commands.BaseCommands;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Navigation;
using WELVIZO.Model.ServiceObjects.CannedResponseSets;
using WELVIZO.Model.Utilities;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.Chat;

namespace WELVIZO.Commands
{
    public class TransferToCannedResponseAsyncCommandBuilder : RestCallCommandBuilder<LHApiResponse<CannedResponseSets>>
    {
        private readonly ChatViewModel _chatViewModel;

        public TransferToCannedResponseAsyncCommandBuilder(IRestService restService, ChatViewModel chatViewModel) : base(restService)
        {
            _chatViewModel = chatViewModel;
        }

        protected override Task<Response<LHApiResponse<CannedResponseSets>>> ExecuteRestCall(IRestService restService)
        {
            return restService.Execute((ICannedSetsApi api) => api.GetCannedResponseSets());
        }

        protected override void OnSuccess(LHApiResponse<CannedResponseSets> responseResult)
        {
            // Payload is the unwrapped API body, and its CannedSets become the Sets shown in the
            // list screen.
            var responseSets = responseResult.Payload;
            
            _chatViewModel.ShowViewModel<CannedResponseSetsListViewModel, CannedResponseSetListNavigationData>(new CannedResponseSetListNavigationData
            {
                Sets = responseSets.CannedSets
            });
        }
    }
}
