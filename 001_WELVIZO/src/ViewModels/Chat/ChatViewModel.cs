/*
 * Runs the screen for one visitor's chat. Prepare seeds the visitor, session and operator state
 * from navigation data. Resumed loads the current operator, fetches the visitor's details first
 * when the screen came from a push notification, creates the refresh job, then either joins the
 * live chat channel or shows invitation messages. Either path sorts messages and groups them by
 * minute, then binds them to Messages. The OperatorId and ChatSessionId setters recompute
 * OperatorChatState. Paused stops the job, releases the per-group subscriptions, disconnects the
 * channel and replaces ChatLoadAwaiter so a later resume can be awaited again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using DynamicData;
using DynamicData.Binding;
using WELVIZO.Commands;
using WELVIZO.Commands.Chat;
using WELVIZO.Commands.Chat.File;
using WELVIZO.Commands.Chat.Translate;
using WELVIZO.Messenging.Messages;
using WELVIZO.Messenging.Messages.Chat;
using WELVIZO.Messenging.Observers;
using WELVIZO.Model;
using WELVIZO.Model.People;
using WELVIZO.Model.Requests;
using WELVIZO.Model.Utilities;
using WELVIZO.Model.WebSockets;
using WELVIZO.Services;
using WELVIZO.Services.Chat;
using WELVIZO.Services.Jobs;
using WELVIZO.Services.Pickers;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Knowledge;
using WELVIZO.ViewModels.Menu.Chat;
using MvvmCross;
using MvvmCross.Commands;
using WELVIZO.Model.Extensions;
using WELVIZO.RestApi.Model.Navigation;
using ChatMessageGroupedData = WELVIZO.Model.ChatMessageGroupedData;

namespace WELVIZO.ViewModels.Chat
{
    /// <summary>
    /// Command builders receive this instance and act on it. Each command property builds a new
    /// command every time it is read.
    /// </summary>
    public class ChatViewModel : BaseApplicationMvxViewModel<ChatNavigationData>, IFileUploadLoadableChat
    { 
        //Navigation parameters
        private string activeChatId;
        /// <summary>
        /// Set from navigation data, then overwritten by the channel's join response or by the
        /// refresh job when a session starts.
        /// </summary>
        string _fullNameOfVisitor;
        /// <summary>
        /// Must be set before ChatSessionId or OperatorId is assigned, because both setters read or
        /// write its Id and Status.
        /// </summary>
        PersonAdapter _navigatedPersonAdapter;
        /// <summary>
        /// The operator assigned to the chat. The string "0" is read as awaiting acceptance, and an
        /// empty string as none.
        /// </summary>
        private string _currentOperatorId;


        private readonly IClientChatChannelMessageService _clientChatChannelMessageService;
        private readonly VisitorService _visitorService;
        private readonly ChatInvitationService _chatInvitationService;
        private readonly IRestService _restService;
        /// <summary>
        /// Subscriptions of the current Messages pipeline. StartChatSession and SetupChatStartJob
        /// dispose the previous value before storing a new one.
        /// </summary>
        IDisposable chatMessagesDisposable;
        /// <summary>
        /// Captured at the start of Resumed. Each per-group pipeline in
        /// CreateChatMessageGroupedData observes on this context.
        /// </summary>
        SynchronizationContext _synchronizationContext;

        /// <summary>
        /// Per-group list subscriptions added by CreateChatMessageGroupedData. Paused disposes and
        /// clears them.
        /// </summary>
        private readonly IList<IDisposable> _disposables = new List<IDisposable>();
        private ReadOnlyObservableCollection<ChatMessageGroupedData> _chatMessages;
        private bool _hasMoreMessages;
        private bool _isJoiningToChat;
        private ChatNavigationData _chatNavigationData;
        /// <summary>
        /// Created once by SetupJobs and reused across pause and resume. Paused only stops it.
        /// </summary>
        private ChatStateRefreshJob _chatStateRefreshJob;
        private OperatorChatState _operatorChatState;
        private bool _hasChatLoaded;

        /// <summary>
        /// Completed with true when StartChatSession finishes binding, and with false when joining
        /// fails or is cancelled. TrySetResult is used so a second completion does not throw.
        /// </summary>
        public TaskCompletionSource<bool> ChatLoadAwaiter { get; set; } = new TaskCompletionSource<bool>();

        /// <summary>
        /// Creates its own ChatInvitationService over the same REST service. The observer runs
        /// TranslateChatWithSelectedLanguages whenever a SelectedTranslationCountries item is
        /// published.
        /// </summary>
        public ChatViewModel(IClientChatChannelMessageService clientChatChannelMessageService, VisitorService visitorService, IRestService restService)
        {
            _clientChatChannelMessageService = clientChatChannelMessageService;
            _visitorService = visitorService;
            _chatInvitationService = new ChatInvitationService(restService);
            _restService = restService;
            MessageObservers.AddObservers(
                new InvokeActionMessageObserver<ItemPublishedMvxMessage<Model.SelectedTranslationCountries>>(msg =>
                    {
                        TranslateChatWithSelectedLanguages.Execute(msg.PublishedItem);      
                    })
            );
        }

        public Model.People.PersonAdapter NavigatedPersonAdapter => _navigatedPersonAdapter;

        /// <summary>
        /// Reads the adapter directly, so it is only usable after Prepare has set it.
        /// </summary>
        public string VisitorId => _navigatedPersonAdapter.Id;

        /// <summary>
        /// Gets the current operator assigned to this chat session.
        /// </summary>
        /// <remarks>
        /// Null if not assigned.
        /// </remarks>
        public string OperatorId
        {
            get => _currentOperatorId;
            set
            {
                // Recomputes when the id changes, or when a chat is active but the state is still
                // NotAssigned. For example, with an active chat and state NotAssigned, setting the
                // same "5" again makes SetProperty return false, yet the state is still
                // recomputed.
                if (SetProperty(ref _currentOperatorId, value) ||
                    (OperatorChatState == OperatorChatState.NotAssigned && HasActiveChat))
                {
                    // The value may be null or empty. It is published together with the visitor
                    // id.
                    ServicesLocation.Messenger.Publish(new ChatOperatorIdChangedMessage(value, _navigatedPersonAdapter.Id, this));

                    // The checks run in priority order. With no session the state is NotAssigned.
                    // A visitor not in Chatting status means another operator. The id "0" means
                    // AwaitingAccept. A match with the channel service's OperatorId means the
                    // current operator. Anything else means another operator. Example: active
                    // chat, status Chatting, id "0" gives AwaitingAccept.
                    if (!HasActiveChat)
                        OperatorChatState = OperatorChatState.NotAssigned;
                    else if (_navigatedPersonAdapter.Status != Model.ServiceObjects.People.PersonStatus.Chatting)
                        OperatorChatState = OperatorChatState.AssignedOtherOperator;
                    else if (_currentOperatorId == "0")
                        OperatorChatState = OperatorChatState.AwaitingAccept;
                    else if (_currentOperatorId?.Equals(_clientChatChannelMessageService.OperatorId) ?? false)
                        OperatorChatState = OperatorChatState.AssignedCurrentOperator;
                    else 
                        OperatorChatState = OperatorChatState.AssignedOtherOperator;

                    RaisePropertyChanged(() => OperatorChatState);
                    // CanAssignReassignChat is computed, so it needs its own notification whenever
                    // the state may have changed.
                    RaisePropertyChanged(() => CanAssignReassignChat);
                }
            }
        }

        public OperatorChatState OperatorChatState
        {
            get => _operatorChatState;
            set
            {
                SetProperty(ref _operatorChatState, value);
                // Published on every assignment, even when the value is unchanged.
                ServicesLocation.Messenger.Publish(new RequestChatTutorialMessage(this));
            }
        }

        public string ChatSessionId
        {
            get => activeChatId;
            set
            {
                // Only a real change has side effects. The channel service gets the new ChatId,
                // and HasActiveChat is re-announced.
                if(SetProperty(ref activeChatId, value))
                {
                    _clientChatChannelMessageService.ChatId = value;
                    RaisePropertyChanged(() => HasActiveChat);

                    // Clearing the session (null or empty) marks the visitor InChat and resets the
                    // assignment state to NotAssigned.
                    if (!HasActiveChat)
                    {
                        _navigatedPersonAdapter.Status = Model.ServiceObjects.People.PersonStatus.InChat;
                        OperatorChatState = OperatorChatState.NotAssigned;
                        RaisePropertyChanged(() => OperatorChatState);
                        RaisePropertyChanged(() => CanAssignReassignChat);
                    }
                }
            }
        }

        /// <summary>
        /// True when the chat is held by this operator or awaits acceptance. Otherwise it is true
        /// only if some operator holds it, the visitor is Chatting, and the current operator has
        /// the steal permission. A null CurrentOperator counts as no permission.
        /// </summary>
        public bool CanAssignReassignChat => OperatorChatState == OperatorChatState.AssignedCurrentOperator || OperatorChatState == OperatorChatState.AwaitingAccept ||
                                             (OperatorChatState != OperatorChatState.NotAssigned &&
                                              _navigatedPersonAdapter.Status == Model.ServiceObjects.People.PersonStatus.Chatting &&
                                              (CurrentOperator?.CanStealChatPermission() ?? false));
        public bool HasActiveChat => !string.IsNullOrEmpty(ChatSessionId);

        /// <summary>
        /// Whether the operator may take the chat depends on the operator's permissions too.
        /// </summary>
        protected override void OnCurrentOperatorChanged()
        {
            base.OnCurrentOperatorChanged();
            RaisePropertyChanged(() => CanAssignReassignChat);
        }

        public MvxCommand VisitorDetailsCommand => new TransferToVisitorDetailsCommandBuilder(this, _navigatedPersonAdapter, Mvx.Resolve<VisitorService>())
            .BuildCommand();

        public string FullNameOfVisitor
        {
            get => _fullNameOfVisitor;
            set
            {
                SetProperty(ref _fullNameOfVisitor, value);
            }
        }

        public ReadOnlyObservableCollection<ChatMessageGroupedData> Messages
        {
            get => _chatMessages;
            set => SetProperty(ref _chatMessages, value);
        }

        public bool HasMoreMessages
        {
            get => _hasMoreMessages;
            set => SetProperty(ref _hasMoreMessages, value);
        }

        public bool HasChatLoaded
        {
            get => _hasChatLoaded;
            set => SetProperty(ref _hasChatLoaded, value);
        }

        public string CustomerLanguage { get; set; }
        public string OperatorLanguage { get; set; }

        /// <summary>
        /// Both languages must be set and differ. string.Equals is ordinal and case-sensitive, so
        /// "en" and "EN" count as different and enable translation.
        /// </summary>
        public bool IsTranslationEnabled =>
            !string.IsNullOrEmpty(CustomerLanguage) && 
            !string.IsNullOrEmpty(OperatorLanguage) &&
            !CustomerLanguage.Equals(OperatorLanguage);

        public PersonAdapter Receiver => _navigatedPersonAdapter;

        /// <summary>
        /// The builder receives this view model, so loading older messages can act on it, for
        /// example on HasMoreMessages.
        /// </summary>
        public MvxCommand LoadMoreMessages => new LoadMoreClientChatMessagesCommandBuilder(this, _clientChatChannelMessageService, _restService)
            .BuildCommand();

        public MvxCommand<AddChatMessageRequest> SendChatMessage => new SendMessageCommandBuilder(_clientChatChannelMessageService)
            .BuildCommand();

        /// <summary>
        /// Trims the text first, so "   " becomes empty and only shows the error toast. Without an
        /// active session, the text goes into an invitation instead of a chat message.
        /// </summary>
        public MvxCommand<string> SendMessage => new MvxExceptionGuardedCommand<string>(msg =>
        {
            msg = msg?.Trim();
            if (string.IsNullOrEmpty(msg))
            {
                ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, "You can't send empty messages.")
                {
                    Style = ToastMvxMessage.ToastStyle.Error
                });
                return;
            }

            if (!HasActiveChat)
            {
                InviteChatUser.Execute(msg);
                return;
            }
            
            // The request is stamped with the current UTC time and carries the current translation
            // settings. IsTranslationEnabled is evaluated at send time.
            if (HasActiveChat)
                SendChatMessage.Execute(new AddChatMessageRequest
                {
                    CreatedUtcDate = DateTime.UtcNow,
                    Content = msg,
                    IsTranslationSet = IsTranslationEnabled,
                    OperatorLanguage = OperatorLanguage,
                    CustomerLanguage = CustomerLanguage
                });
        });

        public MvxCommand<string> InviteChatUser => new InviteChatUserCommandBuilder(this, _chatInvitationService, Mvx.Resolve<OperatorStatusService>()).BuildCommand();
        public MvxCommand AcceptCommand => new AcceptChatCommandBuilder(this, _restService).BuildCommand();

        public MvxCommand TransferCommand => new TransferChatCommandBuilder(this, Mvx.Resolve<PickOperatorService>(), _restService).BuildCommand();
        /// <summary>
        /// A single button does two jobs. It accepts while the chat awaits acceptance, and opens
        /// the transfer otherwise.
        /// </summary>
        public MvxCommand AcceptTransferCommand => new MvxExceptionGuardedCommand(() =>
        {
            if (OperatorChatState == OperatorChatState.AwaitingAccept)
                AcceptCommand.Execute();
            else TransferCommand.Execute();
        });
        /// <summary>
        /// The menu screens below are opened without parameters. They reach this chat through their
        /// own means, not through arguments.
        /// </summary>
        public MvxCommand FileCommand => new MvxExceptionGuardedCommand(() =>
        {
            ShowViewModel<ChatFileMenuViewModel>();
        });
        public MvxCommand TranslateCommand => new MvxExceptionGuardedCommand(() =>
        {
            ShowViewModel<ChatTranslationMenuViewModel>();
        });
        public MvxCommand MoreCommand => new MvxExceptionGuardedCommand(() =>
        {
            ShowViewModel<ChatMoreMenuViewModel>();
        });
        public MvxCommand EndChatTimerCommand => new EndChatTimerCommandBuilder(this, _restService).BuildCommand();
        public MvxCommand CannedResponseCommand => new TransferToCannedResponseAsyncCommandBuilder(_restService, this).BuildCommand();

        public MvxCommand ShareArticleCommand => new MvxExceptionGuardedCommand(() =>
        {
            ShowViewModel<ShareKnowledgeArticleLinkViewModel>();
        });

        public MvxCommand CannedResponseMenuCommand => new MvxExceptionGuardedCommand(() =>
        {
            ShowViewModel<CannedResponseMoreMenuViewModel>();
        });

        public MvxCommand EndChatCommand => new EndChatCommandBuilder(this, _restService).BuildCommand();
        public MvxCommand RequestFileCommand => new RequestFileCommandBuilder(_clientChatChannelMessageService).BuildCommand();
        public MvxCommand SendPhotoCommand => new SendPhotoCommandBuilder(this, _clientChatChannelMessageService, _restService).BuildCommand();
        public MvxCommand SendFileCommand => new SendFileCommandBuilder(this, _clientChatChannelMessageService, _restService).BuildCommand();

        /// <summary>
        /// Passes the current languages to the picker. The constructor's observer runs the
        /// translate command when a SelectedTranslationCountries item is published.
        /// </summary>
        public MvxCommand TranslateChatCommand => new MvxExceptionGuardedCommand(() =>
        {
            ShowViewModel<SelectLanguagesTranslateChatViewModel, ChatTranslationNavigationData>(new ChatTranslationNavigationData
            {
                CustomerLanguage = CustomerLanguage,
                OperatorLanguage = OperatorLanguage
            });
        });

        public MvxCommand<SelectedTranslationCountries> TranslateChatWithSelectedLanguages =>
            new TranslateChatCommandBuilder(_clientChatChannelMessageService, this).BuildCommand();

        public MvxCommand ResetChatTranslationCommand => new ResetChatTranslationCommandBuilder(_clientChatChannelMessageService, this).BuildCommand();

        public MvxCommand ChatTranscription => new MvxExceptionGuardedCommand(() =>
        {
            // PreferredEmail is null when no current operator is loaded.
            ShowViewModel<TranscriptChatViewModel, ChatTranscriptionNavigationData>(
                new ChatTranscriptionNavigationData
                {
                    PreferredEmail = CurrentOperator?.Email,
                    ChatId = ChatSessionId
                });
        });

        public bool IsJoiningToChat
        {
            get => _isJoiningToChat;
            set => SetProperty(ref _isJoiningToChat, value);
        }

        /// <summary>
        /// Runs before Resumed. Everything Resumed relies on, such as _chatNavigationData and the
        /// adapter, is set here.
        /// </summary>
        public override void Prepare(ChatNavigationData parameter)
        {
            base.Prepare(parameter);
            InitializeFromChatNavigationData(parameter);
        }

        /// <summary>
        /// The order matters. The adapter is stored before ChatSessionId and OperatorId, whose
        /// setters use it. The channel service's OperatorId is set before OperatorId, so the setter
        /// compares against the new current operator. A null ChatOperatorId becomes an empty
        /// string.
        /// </summary>
        private void InitializeFromChatNavigationData(ChatNavigationData parameter)
        {
            _navigatedPersonAdapter = parameter.Person;
            ChatSessionId = parameter.Person.ChatSessionId;
            _clientChatChannelMessageService.OperatorId = parameter.OperatorId;
            OperatorId = parameter.ChatOperatorId ?? string.Empty;
            _chatNavigationData = parameter;
            FullNameOfVisitor = parameter?.Person?.FullName;
        }

        public override void Paused()
        {
            // Messages stays bound while paused. Only the per-group subscriptions, the job and the
            // channel connection are released.
            base.Paused();
            //Kill all jobs, but keep the data cached as we intercept or navigate back I want to ensure that we
            //do not have to do a REST service call.
            _chatStateRefreshJob?.Stop();
            foreach (var disposable in _disposables)
            {
                disposable.Dispose();
            }
            _disposables.Clear();
            _clientChatChannelMessageService.Disconnect();
            // The old awaiter stays completed. A fresh one lets code await the next
            // StartChatSession after resuming.
            ChatLoadAwaiter = new TaskCompletionSource<bool>();
        }

        public override void OnAppGoesBackground()
        {
            base.OnAppGoesBackground();
            // Runs the same teardown as pausing, then disconnects again with the flag set.
            Paused();
            _clientChatChannelMessageService.Disconnect(true);
        }

        public override void OnAppGoesForeground()
        {
            base.OnAppGoesForeground();
            Resumed();
        }

        /// <summary>
        /// The synchronization context is captured first, because the grouping pipelines use it.
        /// The operator is loaded before the push lookup and before SetupChatStartJob, since both
        /// read CurrentOperator. SetupJobs runs after the push lookup, so the job uses the fetched
        /// visitor. HasActiveChat is checked last, after the lookup may have set a session id.
        /// </summary>
        public override async void Resumed()
        {
            _synchronizationContext = SynchronizationContext.Current;
            base.Resumed();
            CurrentOperator = await GetCurrentOperator();

            // Replays queued canned-response requests of that message type, then clears them.
            ServicesLocation.MessageQueue.ResendAndClearMessages<CannedResponseRequestMvxMessage>();
            await LoadVisitorDataIfLaunchedFromPush();
            SetupJobs();

            if(HasActiveChat)
                await StartChatSession();
            else await SetupChatStartJob();
        }

        /// <summary>
        /// Does nothing unless the screen came from a push notification. On success it rebuilds the
        /// navigation state with HasLaunchedFromPush false, so later resumes skip the lookup. On
        /// failure a dialog closes the screen when dismissed. ChatLoadedMvxMessage is published in
        /// every case on this path.
        /// </summary>
        private async Task LoadVisitorDataIfLaunchedFromPush()
        {
            if (_chatNavigationData.HasLaunchedFromPush)
            {
                try
                {
                    IsJoiningToChat = true;
                    var results = await _visitorService.GetChatVisitorDetails(VisitorId);
                    if (!results.IsSuccess)
                    {
                        ServicesLocation.Messenger.Publish(new MessageMvxDialog(this)
                        {
                            Title = "Chat session start failed",
                            Message = results.FormattedErrorMessages,
                            ActionOnDismiss = Close
                        });
                        return;
                    }

                    var chatVisitorDetails = results.Results;
                    // The operator id is turned into a string. If the details carry 0, the
                    // OperatorId setter maps "0" to AwaitingAccept, provided a session exists and
                    // the visitor is Chatting.
                    InitializeFromChatNavigationData(new ChatNavigationData()
                    {
                        HasLaunchedFromPush = false,
                        OperatorId = CurrentOperator.Id,
                        ChatOperatorId = chatVisitorDetails.OperatorId.ToString(),
                        Person = new PersonAdapter
                        {
                            ChatSessionId = chatVisitorDetails.ChatSessionId,
                            CountryCode =  chatVisitorDetails.VisitorCountryCode,
                            Email = chatVisitorDetails.VisitorEmail,
                            FullName = chatVisitorDetails.VisitorFullName,
                            HostName = chatVisitorDetails.VisitorHostName,
                            IpAddress = chatVisitorDetails.VisitorIpAddress,
                            Id = chatVisitorDetails.VisitorId,
                            ImageUrl = chatVisitorDetails.VisitorImageUrl,
                            Status = chatVisitorDetails.VisitorStatus
                        }
                    });
                }
                catch (Exception e)
                {
                    ServicesLocation.ExceptionGuard.OnException(e);
                    ServicesLocation.Messenger.Publish(new MessageMvxDialog(this)
                    {
                        Title = "Chat session start failed",
                        Message = "Unable to start chat session - please try again later.",
                        ActionOnDismiss = Close
                    });
                }
                finally
                {
                    IsJoiningToChat = false;
                    ServicesLocation.Messenger.Publish(new ChatLoadedMvxMessage(this));
                }
            }
        }

        /// <summary>
        /// Connects only when the channel is not already connected. When it is already connected,
        /// chatSessionResponse stays null, and the history flag, visitor name and languages keep
        /// their current values. Connect failure and other exceptions both end with a dialog and a
        /// false ChatLoadAwaiter. Cancellation only clears the joining flag. The finally block
        /// publishes ChatLoadedMvxMessage on every exit, including the early return.
        /// </summary>
        private async Task StartChatSession()
        {
            try
            {
                IsJoiningToChat = true;
                var userToken = await GetUserToken();
                Response<JoinChatResponse> chatSessionResponse = null;
                if (!_clientChatChannelMessageService.IsConnectedToChannel)
                {
                    chatSessionResponse = await _clientChatChannelMessageService.Connect(userToken.Results.AccessToken);
                    if (!chatSessionResponse.IsSuccess)
                    {
                        ServicesLocation.Messenger.Publish(new MessageMvxDialog(this)
                        {
                            Title = "Chat session start failed",
                            Message = chatSessionResponse.FormattedErrorMessages,
                            ActionOnDismiss = () =>
                            {
                                Close();
                            }
                        });
                        
                        ChatLoadAwaiter.TrySetResult(false);
                        return;
                    }
                }

                ReadOnlyObservableCollection<ChatMessageGroupedData> chatMessages;
                // Merges channel and invitation messages and collapses duplicate values. Times are
                // shifted by the operator's timezone offset in hours, then sorted. Messages are
                // grouped by the minute, with seconds dropped: 10:15:05 and 10:15:48 share the key
                // 10:15:00, while 10:16:01 starts a new group. Groups are sorted by key and bound
                // on the current context. Change sets above 25 items are applied as a reset.
                var d =
                    _clientChatChannelMessageService.Messages.Connect()
                    .Merge(_chatInvitationService.InvitationMessages.Connect())
                    .DistinctValues(x => x)
                    .Transform(x => new ChatMessageChannelResponse(x, TimeSpan.FromHours(userToken.Results.OperatorData.TimezoneOffset)))
                    .Sort(Comparer<ChatMessageChannelResponse>.Create((x, y) => x.CreatedDate.CompareTo(y.CreatedDate)))
                    .GroupOn(x =>
                        new DateTime(x.CreatedDate.Year,
                            x.CreatedDate.Month,
                            x.CreatedDate.Day,
                            x.CreatedDate.Hour,
                            x.CreatedDate.Minute, 0))
                    .Sort(Comparer<IGroup<ChatMessageChannelResponse, DateTime>>.Create((x, y) => x.GroupKey.CompareTo(y.GroupKey)))
                    .Transform(CreateChatMessageGroupedData)
                    .ObserveOn(SynchronizationContext.Current)
                    .Bind(out chatMessages, 25)
                    .Subscribe();

                // Each new channel message is forwarded as a NewMessage notice to messenger
                // listeners.
                var newChatMessagesMessage =
                    _clientChatChannelMessageService.NewMessageArrived.Subscribe(
                        x =>
                        {
                            ServicesLocation.Messenger.Publish(new ChatMessageArrivedMvxMessage(this,
                                ChatMessageArrivedType.NewMessage));
                        });

                Messages = chatMessages;

                var hasMoreChatMessagesToLoad =
                    _clientChatChannelMessageService.HasMoreMessagesObservable
                    .ObserveOn(SynchronizationContext.Current)
                    .Subscribe(x =>
                    {
                        HasMoreMessages = x;
                    });

                var chatClosedMonitor = _clientChatChannelMessageService.ChatClosedObservable
                    .ObserveOn(SynchronizationContext.Current)
                    .Subscribe(x =>
                    {
                        // Clearing the session id switches the view to the no-chat state and the
                        // not-assigned operator state. The refresh job is then restarted so it can
                        // detect the next chat session; a screen no longer shown (paused, or
                        // closed) starts it again when it comes back (Resumed).
                        ChatSessionId = null;
                        _chatInvitationService.OnChatEnded(x);
                        _clientChatChannelMessageService.Disconnect();
                        if (!IsPaused)
                            _chatStateRefreshJob.Start(); //for when chat session ends
                    });

                // An operator change from the channel goes through the OperatorId setter, which
                // recomputes the assignment state and notifies the view.
                var chatOperatorChangedMonitor = _clientChatChannelMessageService.OperatorChangedObservable.ObserveOn(SynchronizationContext.Current)
                    .Subscribe(x =>
                    {
                        OperatorId = x.NewOperatorId;
                    });

                // Disposes any earlier pipeline, so only one set of subscriptions feeds Messages
                // and reacts to channel events.
                chatMessagesDisposable?.Dispose();
                chatMessagesDisposable = new CompositeDisposable(
                    d,
                    newChatMessagesMessage, chatOperatorChangedMonitor, hasMoreChatMessagesToLoad, chatClosedMonitor);

                // Only a fresh connect returns join data. Without it, these values are left as
                // they were.
                if (chatSessionResponse != null)
                {
                    HasMoreMessages = chatSessionResponse.Results.HasMoreMessages;
                    FullNameOfVisitor = chatSessionResponse.Results.ClientFullName;

                    CustomerLanguage = chatSessionResponse.Results.CustomerLanguage;
                    OperatorLanguage = chatSessionResponse.Results.OperatorLanguage;
                }
                
                IsJoiningToChat = false;
                HasChatLoaded = true;
                // A NewMessage notice is sent once after binding, even if no message arrived.
                ServicesLocation.Messenger.Publish(new ChatMessageArrivedMvxMessage(this, ChatMessageArrivedType.NewMessage));
                ServicesLocation.Messenger.Publish(new RequestChatTutorialMessage(this));

                ChatLoadAwaiter.TrySetResult(true);
            }
            catch (TaskCanceledException)
            {
                IsJoiningToChat = false;
                ChatLoadAwaiter.TrySetResult(false);
            }
            catch (Exception e)
            {
                ChatLoadAwaiter.TrySetResult(false);
                ServicesLocation.ExceptionGuard.OnException(e);
                ServicesLocation.Messenger.Publish(new MessageMvxDialog(this)
                {
                    Title = "Chat session start failed",
                    Message = "Unable to start chat session. Please try again later.",
                    ActionOnDismiss = Close
                });
            }
            finally
            {
                ServicesLocation.Messenger.Publish(new ChatLoadedMvxMessage(this));
            }
        }

        /// <summary>
        /// Used when there is no session. The refresh job is started so it can detect a session
        /// starting. Only invitation messages are shown, grouped the same way but without
        /// de-duplication, using CurrentOperator's timezone offset. ChatLoadAwaiter is not
        /// completed here.
        /// </summary>
        private async Task SetupChatStartJob()
        {
            try
            {
                IsJoiningToChat = true;
                _chatStateRefreshJob.Start();

                await _chatInvitationService.SetupStartMessages(VisitorId, CurrentOperator);
                ReadOnlyObservableCollection<ChatMessageGroupedData> _chatMessages;
                var d = _chatInvitationService.InvitationMessages.Connect()
                    .Transform(x => new ChatMessageChannelResponse(x, TimeSpan.FromHours(CurrentOperator.TimezoneOffset)))
                    .Sort(Comparer<ChatMessageChannelResponse>.Create((x, y) => x.CreatedDate.CompareTo(y.CreatedDate)))
                    .GroupOn(x =>
                        new DateTime(x.CreatedDate.Year, x.CreatedDate.Month, x.CreatedDate.Day, x.CreatedDate.Hour,
                            x.CreatedDate.Minute, 0))
                    .Sort(Comparer<IGroup<ChatMessageChannelResponse, DateTime>>.Create((x, y) => x.GroupKey.CompareTo(y.GroupKey)))
                    .Transform(CreateChatMessageGroupedData)
                    .ObserveOn(SynchronizationContext.Current)
                    .Bind(out _chatMessages, 25)
                    .Subscribe();

                // The local shadows the field of the same name. The bound collection is exposed
                // through the Messages setter.
                Messages = _chatMessages;
                chatMessagesDisposable?.Dispose();
                chatMessagesDisposable = d;
                
                IsJoiningToChat = false;
                ServicesLocation.Messenger.Publish(new ChatMessageArrivedMvxMessage(this, ChatMessageArrivedType.NewMessage));
            }
            catch (Exception e)
            {
                ServicesLocation.ExceptionGuard.OnException(e);
                ServicesLocation.Messenger.Publish(new MessageMvxDialog(this)
                {
                    Title = "Chat session start failed",
                    Message = "Unable to start chat session. Please try again later.",
                    ActionOnDismiss = Close
                });
            }
            finally
            {
                ServicesLocation.Messenger.Publish(new ChatLoadedMvxMessage(this));
            }
        }

       
        /// <summary>
        /// Builds one minute group. Its flags are evaluated lazily against the current Messages, so
        /// they change as groups are added or removed.
        /// </summary>
        private ChatMessageGroupedData CreateChatMessageGroupedData(IGroup<ChatMessageChannelResponse, DateTime> group)
        {
            var g = new ChatMessageGroupedData
            {
                MessagesForDate = group.GroupKey,

                IsDaySection = () =>
                {
                    // True for the earliest minute group of its calendar day. For groups at 09:02
                    // and 09:40 on the same day, only 09:02 qualifies. With Messages null or no
                    // match, it is false.
                    var m = Messages?.Where(x => x.MessagesForDate.Date == group.GroupKey.Date)
                            .OrderBy(x => x.MessagesForDate)
                            .FirstOrDefault();

                    if (m == null)
                        return false;

                    return new DateTime(m.MessagesForDate.Year,
                            m.MessagesForDate.Month,
                            m.MessagesForDate.Day,
                            m.MessagesForDate.Hour,
                            m.MessagesForDate.Minute, 0) == group.GroupKey;
                },

                IsLastMessageGroup = () =>
                {
                    // True when this group's key equals the smallest key in Messages, which is the
                    // earliest group by time.
                    var lastMessageGroup = Messages.Min(x => x.MessagesForDate);
                    return group.GroupKey == new DateTime(lastMessageGroup.Year,
                               lastMessageGroup.Month,
                               lastMessageGroup.Day,
                               lastMessageGroup.Hour,
                               lastMessageGroup.Minute, 0);
                }
            };

            // Keeps the group's own messages sorted by time and bound on the context captured in
            // Resumed. Paused disposes the subscription through _disposables.
            var d = group.List.Connect()
                .ObserveOn(this._synchronizationContext)
                .Sort(Comparer<ChatMessageChannelResponse>.Create((x, y) => x.CreatedDate.CompareTo(y.CreatedDate)))
                .Bind(out ReadOnlyObservableCollection<ChatMessageChannelResponse> boundList, 25)
                .Subscribe();

            _disposables.Add(d);
            g.Messages = boundList;
            return g;
        }

        /// <summary>
        /// Builds the job only once, from the navigation data current at the first resume. Later
        /// resumes reuse it with the same visitor, operator and filter.
        /// </summary>
        private void SetupJobs()
        {
            if (_chatStateRefreshJob == null)
            {
                _chatStateRefreshJob = new ChatStateRefreshJob(ServicesLocation.Timer, _restService, _chatNavigationData.Person.Id, _chatNavigationData.OperatorId, _chatNavigationData.SelectedFilterId);
                _chatStateRefreshJob.ChatSessionStarted += pageVisitor =>
                {
                    // The adapter is replaced before ChatSessionId and OperatorId are set, because
                    // those setters read its status.
                    _navigatedPersonAdapter = new PersonAdapter(pageVisitor);
                    ServicesLocation.Messenger.Publish(new ChatSessionVisitorUpdatedMessage(_navigatedPersonAdapter, this));

                    ChatSessionId = pageVisitor.ChatSessionId;
                    OperatorId = pageVisitor.ChatOperatorId;
                    FullNameOfVisitor = pageVisitor.FullName;

                    // Not awaited. The outcome shows through ChatLoadAwaiter, IsJoiningToChat and
                    // Messages.
                    StartChatSession();
                };    
            }          
        }
    }
}
