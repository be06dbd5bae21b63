/*
 * Switches the add-ticket screen to another form view. It fetches the form window fields for the
 * ticket system and the given view id. On success it pushes them into AddNewTicketViewModel and
 * rebuilds the form; on failure it shows an error toast.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.ServiceObjects;
using WELVIZO.Model.Utilities;
using WELVIZO.Resources;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Tickets;

namespace WELVIZO.Commands.AddTicketVM
{
    public class ChangeTicketFormCommandBuilder : AsyncGuardedCommandBuilder<int>
    {
        private readonly AddNewTicketViewModel _addNewTicketViewModel;
        private readonly IRestService _restService;

        public ChangeTicketFormCommandBuilder(AddNewTicketViewModel addNewTicketViewModel, IRestService restService)
        {
            _addNewTicketViewModel = addNewTicketViewModel;
            _restService = restService;
        }

        protected override async Task ExecuteCommandAction(int item)
        {
            var system = "ticket";
            // item is the view id; it goes to the API as an int and is stored on the view model as
            // a string.
            var viewId = item;
            var formResponse = await _restService.Execute<IFormApi, ApiResponseWithStatus<IEnumerable<FormWindowField>>>(api => api.GetFormWindow(system, viewId));
            formResponse.Handle(() => {
                _addNewTicketViewModel.SelectedViewId = viewId.ToString();
                _addNewTicketViewModel.FormWindowFields = formResponse.Results.Payload;
                // Called after SelectedViewId and FormWindowFields are set, so the rebuild works
                // from the new view's fields.
                _addNewTicketViewModel.BuildFormFields();
            }, message => ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, message)
            { Style = ToastMvxMessage.ToastStyle.Error }));
        }
    }
}
