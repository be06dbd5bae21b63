/*
 * Saves tag edits on a call log. It compares the view model's Tags with StartTags by Tag value,
 * then sends one UpdateTag request for each added tag, followed by one for each removed tag. The
 * first failed request shows an error toast and returns at once. Requests already sent stay
 * applied, while StartTags keeps its old value. When every request succeeds, each tag is marked
 * published, StartTags becomes the new baseline, CanSaveChanges is re-raised and an information
 * toast is deferred.
 */
using System.Linq;
using System.Threading.Tasks;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Model.Requests;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.CallLogs;
using MvvmCross.ViewModels;

namespace WELVIZO.Commands.CallLogDetailsVM
{
    public class SaveCallTagsChangesCommandBuilder : AsyncGuardedCommandBuilder
    {
        private readonly CallLogDetailsViewModel _viewModel;
        private readonly IRestService _restService;

        public SaveCallTagsChangesCommandBuilder(CallLogDetailsViewModel viewModel, IRestService restService)
        {
            _viewModel = viewModel;
            _restService = restService;
        }

        protected override async Task ExecuteCommandAction()
        {
            // Example: StartTags A,B and Tags B,C give removed [A] and added [C]. B matches by Tag
            // in both lists and sends no request.
            var removedTags = _viewModel.StartTags
                .Where(x => !_viewModel.Tags.Any(y => y.Tag.Equals(x.Tag))).ToList();

            var addedTags = _viewModel.Tags
                .Where(x => !_viewModel.StartTags.Any(y => y.Tag.Equals(x.Tag))).ToList();

            var callbackId = _viewModel.CallLogId;

            // All additions are sent before any removal.
            foreach (var addedTag in addedTags)
            {
                var addCallbackRequest = EditSystemTagRequest.BuildAddTagRequest(addedTag.Id);
                var updateResult = await _restService.Execute<ICallLogApi>(api => api.UpdateTag(callbackId, addCallbackRequest, default));
                if (!updateResult.IsSuccess)
                {
                    ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, updateResult.FormattedErrorMessages) { Style = ToastMvxMessage.ToastStyle.Error });
                    return;
                }
            }

            foreach (var removedTag in removedTags)
            {
                var deleteCallbackRequest = EditSystemTagRequest.BuildDeleteTagRequest(removedTag.Id);
                var updateResult = await _restService.Execute<ICallLogApi>(api => api.UpdateTag(callbackId, deleteCallbackRequest, default));
                if (!updateResult.IsSuccess)
                {
                    ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, updateResult.FormattedErrorMessages) { Style = ToastMvxMessage.ToastStyle.Error });
                    return;
                }
            }

            foreach (var tag in _viewModel.Tags)
                tag.IsPublished = true;

            // ToList builds a new list, so later additions to or removals from Tags do not change
            // this baseline.
            _viewModel.StartTags = _viewModel.Tags.ToList();

            _viewModel.RaisePropertyChanged(() => _viewModel.CanSaveChanges);

            EnqueueAfterCommandExecuted(() =>
                ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, "Tags for the requested call have been updated.")
                { Style = ToastMvxMessage.ToastStyle.Information }));
        }
    }
}
