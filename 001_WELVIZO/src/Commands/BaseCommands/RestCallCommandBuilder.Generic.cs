/*
 * Base for commands that make one REST call. Subclasses implement ExecuteRestCall, and
 * ExecuteCommandAction passes the stored IRestService to it. The response handling is queued to
 * run after the command finishes, and it calls OnSuccess or OnFailure.
 */
using System.Threading.Tasks;
using WELVIZO.Model.ServiceObjects;
using WELVIZO.Model.Utilities;
using WELVIZO.Resources;
using WELVIZO.Messenging.Messages;
using WELVIZO.Services;
using WELVIZO.Services.Rest;

namespace WELVIZO.Commands.BaseCommands
{
    public abstract class RestCallCommandBuilder<TResponseResult> : AsyncGuardedCommandBuilder
    {
        private readonly IRestService _restService;

        protected RestCallCommandBuilder(IRestService restService)
        {
            _restService = restService;
        }
     
        protected override async Task ExecuteCommandAction()
        {            
            var response = await ExecuteRestCall(_restService);
            EnqueueAfterCommandExecuted(() => response.Handle(() =>
            {
                OnSuccess(response.Results);
            }, OnFailure));
        }

        protected abstract Task<Response<TResponseResult>> ExecuteRestCall(IRestService restService);

        /// <summary>
        /// By default this shows a toast whose text comes from GetSuccessToastMessage.
        /// </summary>
        protected virtual void OnSuccess(TResponseResult responseResult)
        {
            ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, GetSuccessToastMessage(responseResult)));
        }

        protected virtual void OnFailure(string errorMsg)
        {
            // By default a failure shows a dialog with the error message rather than a toast.
            ServicesLocation.Messenger.Publish(new MessageMvxDialog(this) { Title = UserInterface.Response_Failed, Message = errorMsg });
        }

        protected virtual string GetSuccessToastMessage(TResponseResult fromResponseResults)
        {
            // Returns an empty string unless overridden, so the default success toast has no text.
            return string.Empty;
        }
    }
}
