/*
 * Loads one chat's full message history over REST and shows it to a view as a time-ordered,
 * read-only list of groups, one group per minute. Prepare stores the chat id and builds the title.
 * Load then fetches the messages and maps them into channel responses. These go into a DynamicData
 * source list, whose connected pipeline shifts the times by the operator's offset, sorts them,
 * groups them by minute and binds the groups to Messages. The mapping reads CurrentOperator's Id
 * and TimezoneOffset, which Resumed fills asynchronously.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using DynamicData;
using DynamicData.Binding;
using Humanizer;
using WELVIZO.Commands;
using WELVIZO.Messenging.Messages;
using WELVIZO.Messenging.Messages.Chat;
using WELVIZO.Model;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Navigation;
using WELVIZO.Model.ServiceObjects.Chat;
using WELVIZO.Model.Utilities;
using WELVIZO.Model.WebSockets;
using WELVIZO.Model.WebSockets.Response;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services;
using WELVIZO.Services.Chat.Sockets;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace WELVIZO.ViewModels.Chat
{
    public class VisitorChatHistoryViewModel : BaseApplicationMvxViewModel<ChatHistoryNavigationData>
    {
        private readonly IRestService _restService;
        /// <summary>
        /// Captured in Resumed and used as the scheduler for each group's inner bound list.
        /// </summary>
        private SynchronizationContext _synchronizationContext;
        /// <summary>
        /// Holds the messages as received; the time shift happens later, in the pipeline's
        /// Transform.
        /// </summary>
        private readonly SourceList<ChatMessageChannelResponse> _chatHistoryMessages = new SourceList<ChatMessageChannelResponse>();
        private ReadOnlyObservableCollection<ChatMessageGroupedData> _chatMessages;
        private bool _isJoiningToChat;
        /// <summary>
        /// Collects the outer pipeline subscription and one inner subscription per group, so
        /// Dispose can end all of them.
        /// </summary>
        protected readonly IList<IDisposable> DisposableItems = new List<IDisposable>();

        public VisitorChatHistoryViewModel(IRestService restService)
        {
            _restService = restService;
        }

        public string ChatId { get; private set; }
        public ReadOnlyObservableCollection<ChatMessageGroupedData> Messages
        {
            get => _chatMessages;
            set => SetProperty(ref _chatMessages, value);
        }

        public bool IsJoiningToChat
        {
            get => _isJoiningToChat;
            set => SetProperty(ref _isJoiningToChat, value);
        }

        public string Title { get; set; }

        public override void Prepare(ChatHistoryNavigationData parameter)
        {
            base.Prepare(parameter);
            ChatId = parameter.ChatHistoryItem.ChatId;
            // For example, a last message 20 hours ago is about 0.83 days old, which gives
            // "today". One 3 days ago gets Humanizer's relative text instead.
            var chatDate = (DateTime.UtcNow - parameter.ChatHistoryItem.LastMessageDate).TotalDays <= 1 ? "today" : parameter.ChatHistoryItem.LastMessageDate.Humanize();
            Title = $"Chat History ({chatDate})";
        }

        public override async Task Load()
        {
            await base.Load();
            await SetupChatHistory();
        }

        public override async void Resumed()
        {
            // Captured before the await, so it is the context Resumed was called on.
            _synchronizationContext = SynchronizationContext.Current;
            base.Resumed();
            CurrentOperator = await GetCurrentOperator(false);
        }

        public MvxCommand ChatTranscription => new MvxExceptionGuardedCommand(() =>
            ShowViewModel<TranscriptChatViewModel, ChatTranscriptionNavigationData>(new ChatTranscriptionNavigationData
            {
                PreferredEmail = CurrentOperator?.Email,
                ChatId = ChatId
            }));

        private async Task SetupChatHistory()
        {
            try
            {
                IsJoiningToChat = true;

                // Copied to a local so the API lambda captures the value read at this point.
                var chatId = ChatId;
                var historyItemResult = await _restService.Execute<IChatApi, LHApiResponse<ChatMessageListResponse>>(api => api.GetAllChatHistory(chatId, default(CancellationToken)));
                // A failed response becomes an exception, which the catch below reports before
                // showing a dialog that closes the view on dismiss.
                if (!historyItemResult.IsSuccess)
                {
                    throw new InvalidOperationException(historyItemResult.FormattedErrorMessages);
                }

                // MessageType is derived from the type, subtype, author id and the current
                // operator's id.
                _chatHistoryMessages.AddRange(historyItemResult.Results.Payload.Messages.Select(x => new ChatMessageChannelResponse
                {
                    AuthorId = x.OperatorId,
                    AuthorFullName = x.FromName,
                    MessageContent = ChatChannelDataService.ParseMessageContent(x.Message),
                    CreatedDate = x.CreatedTime,
                    MessageId = x.MessageId.ToString(),
                    MessageType = x.MessageType.BuildChannelMessageType(x.MessageSubType, x.OperatorId, CurrentOperator.Id)
                }));

                // Assigned by Bind through its out parameter once the pipeline is built.
                ReadOnlyObservableCollection<ChatMessageGroupedData> chatMessagesRead = default;
                // Grouping drops the seconds. For example, local times 10:15:05 and 10:15:40 share
                // key 10:15:00, while 10:16:02 gets key 10:16:00. Groups are then ordered by key.
                var chatItemsSub = _chatHistoryMessages
                    .Connect()
                    .Transform(x => new ChatMessageChannelResponse(x, TimeSpan.FromHours(CurrentOperator.TimezoneOffset)))
                    .Sort(Comparer<ChatMessageChannelResponse>.Create((x, y) => x.CreatedDate.CompareTo(y.CreatedDate)))
                    .GroupOn(x => new DateTime(x.CreatedDate.Year, x.CreatedDate.Month, x.CreatedDate.Day, x.CreatedDate.Hour, x.CreatedDate.Minute, 0))
                    .Sort(Comparer<IGroup<ChatMessageChannelResponse, DateTime>>.Create((x, y) => x.GroupKey.CompareTo(y.GroupKey)))
                    .Transform(CreateChatMessageGroupedData)
                    .ObserveOn(SynchronizationContext.Current)
                    .Bind(out chatMessagesRead)
                    .Subscribe();

                // The collection is exposed only after Bind has filled it with the initial items.
                Messages = chatMessagesRead;
                DisposableItems.Add(chatItemsSub);
                // Cleared only on this success path; the catch leaves the flag as it is.
                IsJoiningToChat = false;

                // Tells subscribers that messages are now present, for example to scroll the view.
                ServicesLocation.Messenger.Publish(new ChatMessageArrivedMvxMessage(this, ChatMessageArrivedType.NewMessage));
            }
            catch (Exception ex)
            {
                ServicesLocation.ExceptionGuard.OnException(ex);
                ServicesLocation.Messenger.Publish(new MessageMvxDialog(this)
                {
                    Title = "Chat history load failed",
                    Message = "Unable to load chat history. Please try again later.",
                    ActionOnDismiss = () => { Close(); }
                });
            }
        }

        /// <summary>
        /// IsDaySection and IsLastMessageGroup are lambdas, so they read Messages each time they
        /// are called rather than when the group is built. IsDaySection is true only for the
        /// earliest group of its calendar day: with groups at 09:02 and 09:30 on one day, only
        /// 09:02 qualifies. IsLastMessageGroup matches the earliest group of all.
        /// </summary>
        private ChatMessageGroupedData CreateChatMessageGroupedData(IGroup<ChatMessageChannelResponse, DateTime> group)
        {
            var result = new ChatMessageGroupedData
            {
                MessagesForDate = group.GroupKey,
                IsDaySection = () => Messages?.Where(x => x.MessagesForDate.Date == group.GroupKey.Date).OrderBy(x => x.MessagesForDate).FirstOrDefault() is ChatMessageGroupedData chatMessage &&
                                     new DateTime(chatMessage.MessagesForDate.Year, chatMessage.MessagesForDate.Month, chatMessage.MessagesForDate.Day, chatMessage.MessagesForDate.Hour, chatMessage.MessagesForDate.Minute, 0) == group.GroupKey,
                IsLastMessageGroup = () => group.GroupKey == new DateTime(Messages.Min(x => x.MessagesForDate).Year, Messages.Min(x => x.MessagesForDate).Month, Messages.Min(x => x.MessagesForDate).Day, Messages.Min(x => x.MessagesForDate).Hour, Messages.Min(x => x.MessagesForDate).Minute, 0)
            };

            ReadOnlyObservableCollection<ChatMessageChannelResponse> chatMessagesRead;
            // Each group's messages are sorted again by CreatedDate. Bind's threshold of 25 makes
            // larger change sets reset the list instead of applying item by item.
            var subscriber = group.List.Connect().ObserveOn(_synchronizationContext).Sort(Comparer<ChatMessageChannelResponse>.Create((x, y) => x.CreatedDate.CompareTo(y.CreatedDate))).Bind(out chatMessagesRead, 25).Subscribe();
            DisposableItems.Add(subscriber);
            result.Messages = chatMessagesRead;
            return result;
        }

        public override void Dispose()
        {
            base.Dispose();
            // Null entries are skipped. The list is cleared afterwards so a repeated Dispose call
            // finds nothing left to dispose.
            foreach (var disposableItem in DisposableItems)
            {
                disposableItem?.Dispose();
            }

            DisposableItems.Clear();
        }
    }
}
