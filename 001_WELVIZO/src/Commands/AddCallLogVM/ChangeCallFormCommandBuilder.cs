/*
 * Loads the form layout for a chosen view from the REST form API into the shared add-call-log view
 * model. The integer command parameter is the view id, and the response either updates the view
 * model and rebuilds its form fields or shows its message as an error toast.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.CallLogs;

namespace WELVIZO.Commands.AddCallLogVM
{
    public class ChangeCallFormCommandBuilder : AsyncGuardedCommandBuilder<int>
    {
        private readonly AddNewCallLogViewModel _addNewCallLogViewModel;
        private readonly IRestService _restService;

        public ChangeCallFormCommandBuilder(AddNewCallLogViewModel addNewCallLogViewModel, IRestService restService)
        {
            _addNewCallLogViewModel = addNewCallLogViewModel;
            _restService = restService;
        }

        protected override async Task ExecuteCommandAction(int item)
        {
            const string system = "callback";
            var viewId = item;
            // The system name is fixed to "callback", so only the view id varies between calls.
            var formResponse = await _restService.Execute<IFormApi, Model.ApiResponses.ApiResponseWithStatus<System.Collections.Generic.IEnumerable<Model.ServiceObjects.FormWindowField>>>(api => api.GetFormWindow(system, viewId));
            formResponse.Handle(() =>
            {
                // The id is stored as a string, and both properties are assigned before
                // BuildFormFields runs.
                _addNewCallLogViewModel.SelectedViewId = viewId.ToString();
                _addNewCallLogViewModel.FormWindowFields = formResponse.Results.Payload;
                _addNewCallLogViewModel.BuildFormFields();
            }, msg => ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, msg) {Style = ToastMvxMessage.ToastStyle.Error}));
        }
    }
}
