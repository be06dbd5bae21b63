/*
 * Deletes a saved filter optimistically. The item is taken out of the shared source list first,
 * then the server delete runs, and the item is put back if the delete fails or throws. On Android
 * the delete is not sent at once: a toast with undo is published carrying two callbacks, one that
 * sends the delete and one that re-adds the item. On other systems the delete is awaited directly.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using DynamicData;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Extensions;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.PlatformSpecific;
using WELVIZO.Resources;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using MvvmCross;

namespace WELVIZO.Commands.FilterRelated
{
    internal class RemoveFilterAsyncCommandBuilder : AsyncGuardedCommandBuilder<LoadableItemViewModel<Filter>>
    {
        readonly SourceList<LoadableItemViewModel<Filter>> _filterSourceList;
        private readonly IRestService restService;

        public RemoveFilterAsyncCommandBuilder(SourceList<LoadableItemViewModel<Filter>> filterSourceList,
            IRestService restService)
        {
            this.restService = restService;
            _filterSourceList = filterSourceList;
        }

        protected override async Task ExecuteCommandAction(LoadableItemViewModel<Filter> item)
        {
            // Removed before any request so the list changes immediately; each failure or undo
            // path below re-adds this same instance.
            _filterSourceList.Remove(item);
            if (Mvx.Resolve<IAppInfo>().OperatingSystem == PlatformSpecific.OperatingSystem.Android)
            {
                await RemoveFilterOnDroid(item);
            }
            else
            {
                await RemoveFilter(item);
            }
        }

        /// <summary>
        /// Returns an already completed task, so the command ends as soon as the toast is
        /// published; the delete runs later inside the toast callback.
        /// </summary>
        private Task RemoveFilterOnDroid(LoadableItemViewModel<Filter> item)
        {
            ServicesLocation.Messenger.Publish(
                new ToastWithUndoMvxMessage(
                        this,
                        UserInterface.FilterHasBeenDeleted_ToastContent,
                        async () =>
                        {
                            try
                            {
                                await RemoveFilter(item);
                            }
                            catch (Exception e)
                            {
                                // No caller awaits this callback, so exceptions rethrown by
                                // RemoveFilter are handed to the exception guard here instead of
                                // being lost.
                                ServicesLocation.ExceptionGuard.OnException(e);
                            }
                        },
                        () => _filterSourceList.Add(item))
                    {Style = ToastMvxMessage.ToastStyle.Information});

            return Task.FromResult(true);
        }

        private async Task RemoveFilter(LoadableItemViewModel<Filter> item)
        {
            try
            {
                // The delete is keyed by the wrapped filter's Id, and the raw status response is
                // turned into an application response so its success message and formatted errors
                // can be read.
                var response = (await restService
                        .Execute<IFiltersApi, ApiResponseWithStatus>(api => api.Delete(item.Item.Id, default(CancellationToken))))
                    .BuildApplicationResponse();

                if (response.IsSuccess)
                {
                    ServicesLocation.Messenger.Publish(
                        new ToastMvxMessage(
                            this,
                            response.Results.Message));
                }
                else
                {
                    _filterSourceList.Add(item);
                    ServicesLocation.Messenger.Publish(
                        new ToastMvxMessage(
                            this,
                            response.FormattedErrorMessages)
                        {
                            Style = ToastMvxMessage.ToastStyle.Error
                        });
                }
            }
            catch (Exception)
            {
                // Restores the item before rethrowing, so a thrown request leaves the list as it
                // was while the exception still reaches the caller or, on Android, the guard.
                _filterSourceList.Add(item);
                throw;
            }
        }

        /// <summary>
        /// Overridden to false so the base class does not report progress for this command.
        /// </summary>
        protected override bool ShouldNotifyAboutProgress { get; } = false;
    }
}
