/*
 * Handles a tap on an item of a visitor's call history and routes it by runtime type. A ticket
 * item opens ticket details with the ticket it already holds. A call or call-log item has its
 * details fetched from the call log API and then opens the call log details screen. A chat history
 * item opens the visitor chat history. Every navigation is queued through
 * EnqueueAfterCommandExecuted rather than run directly. A tapped item of any other type does
 * nothing.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using WELVIZO.Commands.BaseCommands;
using WELVIZO.Extensions;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Navigation;
using WELVIZO.Model.People;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.Model.ServiceObjects.Chat;
using WELVIZO.Model.ServiceObjects.ResponseResults;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.Model.ServiceObjects.Visitor;
using WELVIZO.RestApi;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.CallLogs;
using WELVIZO.ViewModels.Chat;
using WELVIZO.ViewModels.Tickets;
using WELVIZO.ViewModels.Visitors;
using WELVIZO.ViewModels.Visitors.DetailsTabs;

namespace WELVIZO.Commands.VisitorDetailsVM
{
    public class VisitorDetailsCallHistoryTransferAsyncCommandBuilder : AsyncGuardedCommandBuilder<object>
    {
        private readonly IRestService _restService;
        private readonly VisitorDetailsCallHistoryViewModel _visitorDetailsCallHistoryViewModel;
        private readonly PersonAdapter _visitorData;

        public VisitorDetailsCallHistoryTransferAsyncCommandBuilder(IRestService restService,
            VisitorDetailsCallHistoryViewModel visitorDetailsCallHistoryViewModel,
            PersonAdapter visitorData)
        {
            _restService = restService;
            _visitorDetailsCallHistoryViewModel = visitorDetailsCallHistoryViewModel;
            _visitorData = visitorData;
        }

        /// <summary>
        /// The order of the type tests matters: the CallItem conversion must come before the
        /// call-log test, so that the new wrapper is caught by it and shares the fetch path.
        /// </summary>
        protected override async Task ExecuteCommandAction(object item)
        {
            if (item is LoadableItemViewModel<Ticket> tappedTicketItem)
            {
                await TransferToTicket(tappedTicketItem);
                return;
            }

            if (item is CallItem callItem)
            {
                // A call of the visitor's history carries only its id; the rest comes with its
                // details.
                item = new LoadableItemViewModel<CallLog>(new CallLog { Id = callItem.Id });
            }

            if (item is LoadableItemViewModel<CallLog> tappedCallLogItem)
            {
                await TransferToCallLog(tappedCallLogItem);
                return;
            }

            if (item is ChatHistoryItem chatHistoryItem)
            {
                EnqueueAfterCommandExecuted(() => _visitorDetailsCallHistoryViewModel.ShowViewModel<VisitorChatHistoryViewModel, ChatHistoryNavigationData>(new ChatHistoryNavigationData    
                {
                    ChatHistoryItem = chatHistoryItem
                }));
            }
        }

        /// <summary>
        /// Passes on the ticket already on the item without fetching anything. The finally block
        /// clears IsLoading whatever state the item was in.
        /// </summary>
        private async Task TransferToTicket(LoadableItemViewModel<Ticket> tappedItem)
        {
            try
            {
                var ticket = tappedItem.Item;
            
                EnqueueAfterCommandExecuted(() => _visitorDetailsCallHistoryViewModel.ShowViewModel<TicketDetailsViewModel, TicketDetailsNavigationData>(new TicketDetailsNavigationData(ticket)));
            }
            finally
            {
                tappedItem.IsLoading = false;
            }
        }

        private async Task TransferToCallLog(LoadableItemViewModel<CallLog> tappedItem)
        {
            try
            {
                // Marks the item as loading while the details are fetched. The finally block
                // clears the flag once the call returns or throws.
                tappedItem.IsLoading = true;

                // Only the id of the tapped item is sent. For a wrapped CallItem, that id is all
                // the item carries.
                var applicationCallLogDetailsResponse = (await _restService.Execute<ICallLogApi, ApiResponseWithStatus<CallLogDetailsResponse>>(api => api.Get(tappedItem.Item.Id))).BuildApplicationResponse();

                EnqueueAfterCommandExecuted(() =>
                {
                    // On failure the formatted error messages are shown as an error toast and no
                    // screen opens.
                    if (!applicationCallLogDetailsResponse.IsSuccess)
                    {
                        ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, applicationCallLogDetailsResponse.FormattedErrorMessages)
                        {
                            Style = ToastMvxMessage.ToastStyle.Error
                        });
                        return;
                    }
                
                    // A non-null value on the tapped item overrides the fetched one. For example,
                    // a tapped Title of "A" replaces the fetched title, while a null Title keeps
                    // the fetched one. The same applies to CountryCode and Subtitle.
                    applicationCallLogDetailsResponse.Results.CountryCode = tappedItem.Item.CountryCode ?? applicationCallLogDetailsResponse.Results.CountryCode;
                    applicationCallLogDetailsResponse.Results.Title = tappedItem.Item.Title ?? applicationCallLogDetailsResponse.Results.Title;
                    applicationCallLogDetailsResponse.Results.Subtitle = tappedItem.Item.Subtitle ?? applicationCallLogDetailsResponse.Results.Subtitle;
                    // Null notes become an empty sequence, so the details screen always receives a
                    // non-null collection.
                    applicationCallLogDetailsResponse.Results.Notes = applicationCallLogDetailsResponse.Results.Notes ?? Enumerable.Empty<CallLogNote>();
                
                    // The fetched response object itself is passed as the navigation data,
                    // carrying the merged values above.
                    _visitorDetailsCallHistoryViewModel.ShowViewModel<CallLogDetailsViewModel, CallLogDetailsResponse>(applicationCallLogDetailsResponse.Results);
                });
            }
            finally
            {
                tappedItem.IsLoading = false;
            }
        }
    }
}
