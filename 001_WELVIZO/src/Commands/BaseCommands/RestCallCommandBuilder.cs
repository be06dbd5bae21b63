/*
 * Base for commands whose whole action is one REST call that a subclass supplies.
 * ExecuteCommandAction awaits the call and then defers Response.Handle through
 * EnqueueAfterCommandExecuted. By default, OnSuccess toasts SuccessToastContent and OnFailure
 * toasts the error in error style, and either can be overridden.
 */
using System.Threading.Tasks;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.Utilities;
using WELVIZO.Services;
using WELVIZO.Services.Rest;

namespace WELVIZO.Commands.BaseCommands
{
    public abstract class RestCallCommandBuilder : AsyncGuardedCommandBuilder
    {
        private readonly IRestService _restService;


        protected RestCallCommandBuilder(IRestService restService)
        {
            _restService = restService;
        }

        /// <summary>
        /// This method is sealed, so subclasses change only the call and the two handlers.
        /// </summary>
        protected sealed override async Task ExecuteCommandAction()
        {
            var response = await ExecuteRestCall(_restService);
            EnqueueAfterCommandExecuted(() => 
                response.Handle(OnSuccess, OnFailure));
        }

        protected virtual void OnSuccess()
        {
            ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, SuccessToastContent));
        }

        protected virtual void OnFailure(string errorMsg)
        {
            ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, errorMsg) {Style = ToastMvxMessage.ToastStyle.Error});
        }

        protected abstract Task<Response> ExecuteRestCall(IRestService restService);

        protected abstract string SuccessToastContent { get; }
    }
}
