/*
 * Handles a tap on a ticket row by queuing navigation to the ticket details screen for that
 * ticket, sent through the hosting view model. No REST call is made. All the work goes through
 * EnqueueAfterCommandExecuted, so it runs when the base AsyncGuardedCommandBuilder runs its queued
 * actions, not inside the command action itself.
 */
using System.Threading.Tasks;
using WELVIZO.Commands.BaseCommands;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.Model.Utilities;
using WELVIZO.PlatformSpecific;
using WELVIZO.RestApi;
using WELVIZO.RestApi.Model.Requests;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Notes;
using WELVIZO.ViewModels.Tickets;

namespace WELVIZO.Commands.TicketRelated
{
    /// <summary>
    /// TViewModelInitParams is only the init-parameter type of the hosting view model, so one
    /// builder serves any such screen.
    /// </summary>
    public class TransferToTicketDetailsAsyncCommandBuilder<TViewModelInitParams> : AsyncGuardedCommandBuilder<LoadableItemViewModel<Ticket>> where TViewModelInitParams : class
    {
        private readonly IRestService _restService;
        private readonly IAppInfo _appInfo;
        private readonly BaseApplicationMvxViewModel<TViewModelInitParams> _viewModel;

        public TransferToTicketDetailsAsyncCommandBuilder(IRestService restService, IAppInfo appInfo, BaseApplicationMvxViewModel<TViewModelInitParams> viewModel)
        {
            _restService = restService;
            _appInfo = appInfo;
            _viewModel = viewModel;
        }
        
        protected override async Task ExecuteCommandAction(LoadableItemViewModel<Ticket> tappedItem)
        {
            var ticket = tappedItem.Item;
            
            EnqueueAfterCommandExecuted(() =>
            {
                // On a tablet the tapped ticket is marked selected before navigating; on other
                // devices its selection is left unchanged.
                if (_appInfo.IsTabletDevice)
                {
                    ticket.IsSelected = true;
                }
                
                // The navigation data wraps the same Ticket object that may have just been marked
                // selected.
                _viewModel.ShowViewModel<TicketDetailsViewModel, TicketDetailsNavigationData>(new TicketDetailsNavigationData(ticket));
            });
        }
    }
}
