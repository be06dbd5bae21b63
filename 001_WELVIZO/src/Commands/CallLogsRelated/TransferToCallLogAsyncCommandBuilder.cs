/*
 * Opens the details screen for a call log tapped in a list. The command itself finishes at once
 * with a completed task. The navigation is queued through EnqueueAfterCommandExecuted, and when it
 * runs it passes only the tapped call log's Id to CallLogDetailsViewModel inside a
 * CallLogDetailsResponse.
 */
using System.Threading.Tasks;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.Model.ServiceObjects.ResponseResults;
using WELVIZO.Model.Utilities;
using WELVIZO.PlatformSpecific;
using WELVIZO.Resources;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.CallLogs;
using MvvmCross;
using MvvmCross.Commands;
using Newtonsoft.Json;

namespace WELVIZO.Commands.CallLogsRelated
{
    public class TransferToCallLogAsyncCommandBuilder<TInitParams> : AsyncGuardedCommandBuilder<LoadableItemViewModel<CallLog>> where TInitParams : class
    {
        private readonly IRestService _restService;
        private readonly BaseApplicationMvxViewModel<TInitParams> _viewModel;
        private readonly IAppInfo _appInfo;

        public TransferToCallLogAsyncCommandBuilder(IRestService restService, BaseApplicationMvxViewModel<TInitParams> viewModel, IAppInfo appInfo)
        {
            _restService = restService;
            _viewModel = viewModel;
            _appInfo = appInfo;
        }

        protected override Task ExecuteCommandAction(LoadableItemViewModel<CallLog> item)
        {
            EnqueueAfterCommandExecuted(() =>
            {
                // Only on tablet devices is the tapped call log marked selected; on other devices
                // its selection state is left unchanged.
                if (_appInfo.IsTabletDevice)
                {
                    item.Item.IsSelected = true;
                }

                _viewModel.ShowViewModel<CallLogDetailsViewModel, CallLogDetailsResponse>(new CallLogDetailsResponse
                {
                    Id = item.Item.Id
                });
            });

            // Nothing is awaited here, so a completed task is returned.
            return Task.FromResult(true);
        }
    }
}
