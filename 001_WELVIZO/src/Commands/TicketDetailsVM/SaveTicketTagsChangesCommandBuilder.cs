/*
 * Saves tag edits for the ticket on screen by comparing the current tags with the StartTags
 * snapshot. It sends one UpdateTag request per added tag and then one per removed tag. The first
 * failing request shows its error messages as a toast and stops the save; requests already sent
 * stay applied and the snapshot is left unchanged. Once every request succeeds, all tags are
 * marked published, the snapshot is replaced with a copy of the current tags, and CanSaveChanges
 * is re-raised. An information toast is also queued to appear after the command finishes.
 */
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using WELVIZO.Extensions;
using WELVIZO.Messenging.Messages;
using WELVIZO.RestApi.Model.Requests;
using WELVIZO.Resources;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.Tickets;

namespace WELVIZO.Commands.TicketDetailsVM
{
    public class SaveTicketTagsChangesCommandBuilder : AsyncGuardedCommandBuilder
    {
        private readonly TicketDetailsViewModel _viewModel;
        private readonly IRestService _restService;

        public SaveTicketTagsChangesCommandBuilder(TicketDetailsViewModel viewModel,
            IRestService restService)
        {
            _viewModel = viewModel;
            _restService = restService;
        }

        /// <summary>
        /// Logic to synchronize user tags for currently viewed ticket.
        /// </summary>
        protected override async Task ExecuteCommandAction()
        {
            // tags present in StartTags that are no longer in Tags
            var removedTagsArray = _viewModel.StartTags.Where(x => !_viewModel.Tags.Any(y => y.Tag.Equals(x.Tag)))
                .ToList();

            // tags present in Tags that were not in StartTags
            var addedTagsArray = _viewModel.Tags.Where(x => !_viewModel.StartTags.Any(y => y.Tag.Equals(x.Tag)))
                .ToList();

            // Tags are matched by their Tag value. For example, StartTags {a, b} and Tags {b, c}
            // give one add request for c and one delete request for a. Each lookup scans the other
            // list, so the cost grows with the product of the two sizes.
            var ticketId = _viewModel.TicketId;

            foreach (var tagToAdd in addedTagsArray)
            {
                // Requests identify the tag by Id, even though the diff above matches on Tag.
                var addTicketTagRequest = EditSystemTagRequest.BuildAddTagRequest(tagToAdd.Id);
                var response = await _restService.Execute<ITicketApi>(api => api.UpdateTag(ticketId,
                    addTicketTagRequest, default));

                if (!response.IsSuccess)
                {
                    ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, response.FormattedErrorMessages)
                    {
                        Style = ToastMvxMessage.ToastStyle.Error
                    });
                    // StartTags is not updated on this path, so the next save recomputes the diff
                    // and resends requests that already succeeded.
                    return;
                }
            }

            // Removals run only after every addition has succeeded.
            foreach (var tagToRemove in removedTagsArray)
            {
                var deleteTicketTagRequest = EditSystemTagRequest.BuildDeleteTagRequest(tagToRemove.Id);
                var response = await _restService.Execute<ITicketApi>(api =>
                    api.UpdateTag(ticketId, deleteTicketTagRequest, default));

                if (!response.IsSuccess)
                {
                    ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, response.FormattedErrorMessages)
                    {
                        Style = ToastMvxMessage.ToastStyle.Error
                    });
                    return;
                }
            }

            // update the current tag states on view
            foreach (var tag in _viewModel.Tags)
            {
                // Every remaining tag is marked published once all requests have gone through.
                tag.IsPublished = true;
            }

            // ToList creates a new list, so tags added or removed afterwards still show up as
            // differences from this snapshot.
            _viewModel.StartTags = _viewModel.Tags.ToList();
            // Raised by hand because CanSaveChanges depends on StartTags and Tags, which now
            // match.
            _viewModel.RaisePropertyChanged(nameof(_viewModel.CanSaveChanges));
            // Queued through the base builder instead of published at once, so the toast follows
            // command completion.
            EnqueueAfterCommandExecuted(() => ServicesLocation.Messenger.Publish(new ToastMvxMessage(this,
                "Tags for the requested ticket have been updated.")
            {
                Style = ToastMvxMessage.ToastStyle.Information
            }));
        }
    }
}
