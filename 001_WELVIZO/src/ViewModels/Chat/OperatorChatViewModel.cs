/*
 * A chat screen between the signed-in operator and one target operator. Resumed looks up the
 * current operator, passes both operators to the message service, and then calls StartChatSession.
 * StartChatSession fills in the target operator when the screen was opened from a push, connects
 * using a user token, and builds a DynamicData pipeline. That pipeline turns the service's
 * messages into sorted, per-minute groups bound to Messages. Paused releases the per-group
 * subscriptions, disconnects the service and replaces ChatLoadAwaiter so the next session can
 * signal again. Backgrounding and foregrounding go through the same Paused and Resumed path.
 */
using DynamicData;
using DynamicData.Binding;
using MvvmCross.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using WELVIZO.Services.Chat.Operator;
using WELVIZO.Commands;
using WELVIZO.Commands.Chat;
using WELVIZO.Commands.Chat.File;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.Messenging.Messages;
using WELVIZO.Messenging.Messages.Chat;
using WELVIZO.Model;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Requests;
using WELVIZO.Model.ServiceObjects.Chat;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Model.Utilities;
using WELVIZO.Model.WebSockets;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.RestApi.Model.Navigation;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Menu.Chat;
using static WELVIZO.Model.ServiceObjects.Chat.OperatorReadMessageDetails;

namespace WELVIZO.ViewModels.Chat
{
	public class OperatorChatViewModel : BaseApplicationMvxViewModel<OperatorChatNavigationData>, IFileUploadLoadableChat
	{
		OperatorChatNavigationData _operatorChatNavigationData;
		string _currentOperatorId;

		readonly IOperatorChatMessageService _chatChannelMessageService;
		readonly IRestService _restService;

		IDisposable chatMessagesDisposable;
		SynchronizationContext _synchronizationContext;

		/// <summary>
		/// Completed with true once the session is live and false on every failure path;
		/// TrySetResult is used, so a second completion is ignored. Paused swaps in a new instance,
		/// so anyone waiting must read this property again after each resume.
		/// </summary>
		public TaskCompletionSource<bool> ChatLoadAwaiter { get; set; } = new TaskCompletionSource<bool>();

		public OperatorChatViewModel(IOperatorChatMessageService chatChannelMessageService, IRestService restService)
		{
			_chatChannelMessageService = chatChannelMessageService;
			_restService = restService;
		}

		/// <summary>
		/// Each read of this property builds a new command from its builder, passing in this view
		/// model and the current service.
		/// </summary>
		public MvxCommand LoadMoreMessages => new LoadMoreOperatorChatMessagesCommandBuilder(this, _chatChannelMessageService, _restService).BuildCommand();

		public MvxCommand<ChatMessageChannelResponse> ReadMessage => new ReadMessageIfNecessaryCommandBuilder(this, _restService, _chatChannelMessageService.Messages).BuildCommand();

		public Agent TargetOperator { get; private set; }

		string _fullNameOfTargetOperator;
		public string FullNameOfTargetOperator
		{
			get => _fullNameOfTargetOperator;
			set => SetProperty(ref _fullNameOfTargetOperator, value);
		}

		ReadOnlyObservableCollection<ChatMessageGroupedData> _chatMessages;
		public ReadOnlyObservableCollection<ChatMessageGroupedData> Messages
		{
			get => _chatMessages;
			set => SetProperty(ref _chatMessages, value);
		}

		bool _hasMoreMessages;
		public bool HasMoreMessages
		{
			get => _hasMoreMessages;
			set => SetProperty(ref _hasMoreMessages, value);
		}

		bool _hasChatLoaded;
		public bool HasChatLoaded
		{
			get => _hasChatLoaded;
			set => SetProperty(ref _hasChatLoaded, value);
		}

		public MvxCommand FileCommand => new MvxExceptionGuardedCommand(() => ShowViewModel<ChatFileMenuViewModel>());

		public MvxCommand RequestFileCommand => new RequestFileCommandBuilder(_chatChannelMessageService).BuildCommand();

		public MvxCommand SendPhotoCommand => new SendPhotoCommandBuilder(this, _chatChannelMessageService, _restService).BuildCommand();

		public MvxCommand SendFileCommand => new SendFileCommandBuilder(this, _chatChannelMessageService, _restService).BuildCommand();

		public MvxCommand<AddChatMessageRequest> SendChatMessage => new SendMessageCommandBuilder(_chatChannelMessageService).BuildCommand();

		/// <summary>
		/// Input is trimmed first, so "  hi " is sent as "hi", while null or "   " raises an error
		/// toast and sends nothing. The creation time is stamped on the device in UTC.
		/// </summary>
		public MvxCommand<string> SendMessage => new MvxExceptionGuardedCommand<string>(msg =>
		{
			msg = msg?.Trim();

			if (string.IsNullOrEmpty(msg))
			{
				ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, "You can't send empty messages.") { Style = ToastMvxMessage.ToastStyle.Error });
				return;
			}

			SendChatMessage.Execute(new AddChatMessageRequest { CreatedUtcDate = DateTime.UtcNow, Content = msg });
		});

		bool _isJoiningToChat;
		public bool IsJoiningToChat
		{
			get => _isJoiningToChat;
			set => SetProperty(ref _isJoiningToChat, value);
		}

		/// <summary>
		/// Both operator fields come from the navigation object;
		/// InitializeOperatorDataIfLaunchedFromPush may overwrite them later.
		/// </summary>
		public override void Prepare(OperatorChatNavigationData parameter)
		{
			base.Prepare(parameter);

			FullNameOfTargetOperator = parameter?.TargetOperator?.Fullname;
			TargetOperator = parameter?.TargetOperator;
			_operatorChatNavigationData = parameter;
		}

		/// <summary>
		/// Holds the inner per-group list subscriptions made in CreateChatMessageGroupedData, so
		/// Paused can release them.
		/// </summary>
		readonly IList<IDisposable> _disposables = new List<IDisposable>();

		/// <summary>
		/// Releases the group subscriptions before disconnecting, then resets the load awaiter for
		/// the next Resumed.
		/// </summary>
		public override void Paused()
		{
			base.Paused();

			foreach (var item in _disposables)
				item.Dispose();

			_disposables.Clear();

			_chatChannelMessageService.Disconnect();
			ChatLoadAwaiter = new TaskCompletionSource<bool>();
		}

		/// <summary>
		/// The synchronization context is captured before the first await so the group pipelines
		/// made later observe on this thread. Both operators must be set on the service before
		/// StartChatSession connects.
		/// </summary>
		public override async void Resumed()
		{
			_synchronizationContext = SynchronizationContext.Current;

			base.Resumed();

			CurrentOperator = await GetCurrentOperator();

			_chatChannelMessageService.CurrentOperatorData = CurrentOperator;
			_chatChannelMessageService.TargetOperatorData = TargetOperator;

			await StartChatSession();
		}

		/// <summary>
		/// Leaving the foreground drops the connection exactly as a pause does; OnAppGoesForeground
		/// rebuilds it through Resumed.
		/// </summary>
		public override void OnAppGoesBackground()
		{
			base.OnAppGoesBackground();

			Paused();
		}

		public override void OnAppGoesForeground()
		{
			base.OnAppGoesForeground();

			Resumed();
		}
	
		async Task StartChatSession()
		{
			try
			{
				IsJoiningToChat = true;

				// Each failed step shows a dialog whose dismissal closes this screen, and reports
				// false to the awaiter.
				var launchedPushResponse = await InitializeOperatorDataIfLaunchedFromPush();
				if (!launchedPushResponse.IsSuccess)
				{
					ServicesLocation.Messenger.Publish(new MessageMvxDialog(this)
					{
						Title = "Chat session start failed",
						Message = launchedPushResponse.FormattedErrorMessages,
						ActionOnDismiss = () => Close()
					});

					ChatLoadAwaiter.TrySetResult(false);

					return;
				}

				// Besides the access token, this token result supplies
				// OperatorData.TimezoneOffset, which is read as hours to shift message times
				// below.
				var userToken = await GetUserToken();

				var startChatResponse = await _chatChannelMessageService.Connect(userToken.Results.AccessToken);
				if (!startChatResponse.IsSuccess)
				{
					ServicesLocation.Messenger.Publish(new MessageMvxDialog(this)
					{
						Title = "Chat session start failed",
						Message = startChatResponse.FormattedErrorMessages,
						ActionOnDismiss = () => Close()
					});

					ChatLoadAwaiter.TrySetResult(false);

					return;
				}

				ReadOnlyObservableCollection<ChatMessageGroupedData> groupedChatMessages = null;

				// Duplicate items are collapsed, and each message is wrapped with the time zone
				// offset and sorted by CreatedDate. Messages are then grouped by time cut down to
				// the minute: 14:05:37 and 14:05:59 both fall under 14:05:00. Groups are sorted
				// ascending and turned into ChatMessageGroupedData. Bind's 25 is its reset
				// threshold, so larger change batches refresh the whole list.
				var chatMessageTransformSubscription = _chatChannelMessageService.Messages
																				  .Connect()
																				  .DistinctValues(x => x)
																				  .Transform(x => x)
																				  .Transform(x => new ChatMessageChannelResponse(x, TimeSpan.FromHours(userToken.Results.OperatorData.TimezoneOffset)))
																				  .Sort(SortExpressionComparer<ChatMessageChannelResponse>.Ascending(x => x.CreatedDate))
																				  .GroupOn(x => new DateTime(x.CreatedDate.Year, x.CreatedDate.Month, x.CreatedDate.Day, x.CreatedDate.Hour, x.CreatedDate.Minute, 0))
																				  .Sort(SortExpressionComparer<IGroup<ChatMessageChannelResponse, DateTime>>.Ascending(x => x.GroupKey))
																				  .Transform(CreateChatMessageGroupedData)
																				  .ObserveOn(SynchronizationContext.Current)
																				  .Bind(out groupedChatMessages, 25)
																				  .Subscribe();

				// Every incoming message publishes an arrival notice, for example so the view can
				// scroll.
				var newMessageArrivedSubscription = _chatChannelMessageService.NewMessageArrived.Subscribe(x => ServicesLocation.Messenger.Publish(new ChatMessageArrivedMvxMessage(this, ChatMessageArrivedType.NewMessage)));

				// Bind has already filled groupedChatMessages through its out parameter when the
				// pipeline was built, so it is not null here.
				Messages = groupedChatMessages;

				var hasMoreMessagesSubscription = _chatChannelMessageService.HasMoreMessagesObservable
																		.ObserveOn(SynchronizationContext.Current)
																		.Subscribe(x => HasMoreMessages = x);

				// The read flag is set on both the displayed wrapper and the service's source
				// item, because Transform made the wrapper a separate object. Matching compares
				// the id as a string.
				var messageReadSubscription = _chatChannelMessageService.MessageRead.ObserveOn(SynchronizationContext.Current).Subscribe(x =>
				{
					var vm = Messages?.SelectMany(y => y.Messages).FirstOrDefault(y => y.MessageId == x.Id.ToString());
					var ctx = _chatChannelMessageService.Messages?.Items.FirstOrDefault(y => y.MessageId == x.Id.ToString());

					if (vm != null)
						vm.HasMessageBeenRead = true;
					if (ctx != null)
						ctx.HasMessageBeenRead = true;
				});

				// Disposing the previous set first keeps a repeated resume from leaving two live
				// pipelines.
				chatMessagesDisposable?.Dispose();
				chatMessagesDisposable = new CompositeDisposable(chatMessageTransformSubscription, newMessageArrivedSubscription, hasMoreMessagesSubscription, messageReadSubscription);

				// Takes its first value from the connect response; the subscription above applies
				// later changes.
				HasMoreMessages = startChatResponse.Results.HasMoreMessages;
				IsJoiningToChat = false;
				HasChatLoaded = true;

				ServicesLocation.Messenger.Publish(new ChatMessageArrivedMvxMessage(this, ChatMessageArrivedType.NewMessage));
				ChatLoadAwaiter.TrySetResult(true);
			}
			catch (TaskCanceledException)
			{
				// A cancelled start ends quietly with no dialog.
				IsJoiningToChat = false;
				ChatLoadAwaiter.TrySetResult(false);

				return;
			}
			catch (Exception ex)
			{
				// Any other error is reported to the exception guard and shown as a generic dialog
				// that closes the screen.
				ChatLoadAwaiter.TrySetResult(false);
				ServicesLocation.ExceptionGuard.OnException(ex);

				ServicesLocation.Messenger.Publish(new MessageMvxDialog(this)
				{
					Title = "Chat session start failed",
					Message = "Unable to start chat session. Please try again later.",
					ActionOnDismiss = () => Close()
				});
			}
			finally
			{
				// Published on every path, including the early returns, so listeners always learn
				// that loading ended.
				ServicesLocation.Messenger.Publish(new ChatLoadedMvxMessage(this));
			}
		}

		/// <summary>
		/// When the screen was not opened from a push, the method returns a new empty Response
		/// without a network call. Otherwise it fetches the operator by id, and clearing
		/// HasLaunchedFromPush makes later resumes skip the fetch.
		/// </summary>
		async Task<Response> InitializeOperatorDataIfLaunchedFromPush()
		{
			if (!_operatorChatNavigationData.HasLaunchedFromPush)
				return new Response();

			var targetOperatorId = _operatorChatNavigationData.TargetOperatorId;

			var getAgentTask = _restService.Execute<IOperatorsApi, LHApiResponse<List<Agent>>>(api => api.GetOperator(targetOperatorId));

			var response = await getAgentTask;
			if (!response.IsSuccess)
				return response;

			// An empty payload leaves TargetOperator and the displayed name null.
			var targetOperator = response.Results.Payload.FirstOrDefault();

			TargetOperator = targetOperator;
			FullNameOfTargetOperator = targetOperator?.Fullname;
			_chatChannelMessageService.TargetOperatorData = TargetOperator;

			_operatorChatNavigationData.HasLaunchedFromPush = false;

			return new Response();
		}

		/// <summary>
		/// Both flags are lambdas, checked against the current Messages whenever read. IsDaySection
		/// is true only for the earliest group of its calendar day: with groups at 09:10 and 09:45
		/// on the same date, only 09:10 qualifies. IsLastMessageGroup is true for the group whose
		/// key equals the oldest group time.
		/// </summary>
		ChatMessageGroupedData CreateChatMessageGroupedData(IGroup<ChatMessageChannelResponse, DateTime> group)
		{
			var viewModelToReturn = new ChatMessageGroupedData
			{
				MessagesForDate = group.GroupKey,
				IsDaySection = () => Messages?.OrderBy(x => x.MessagesForDate)?.Where(x => x.MessagesForDate.Date == group.GroupKey.Date)?.FirstOrDefault() is ChatMessageGroupedData messageGroup && new DateTime(messageGroup.MessagesForDate.Year, messageGroup.MessagesForDate.Month, messageGroup.MessagesForDate.Day, messageGroup.MessagesForDate.Hour, messageGroup.MessagesForDate.Minute, 0) == group.GroupKey,
				IsLastMessageGroup = () =>
				{
					var minLastMessageGroup = Messages.Min(x => x.MessagesForDate);
					var subscription = group.GroupKey == new DateTime(minLastMessageGroup.Year, minLastMessageGroup.Month, minLastMessageGroup.Day, minLastMessageGroup.Hour, minLastMessageGroup.Minute, 0);

					return subscription;
				}
			};

			// Each group's own messages are sorted by CreatedDate on the context captured in
			// Resumed, and the subscription is kept in _disposables so Paused can end it.
			var messageListSubscription = group.List.Connect()
													.ObserveOn(_synchronizationContext)
													.Sort(SortExpressionComparer<ChatMessageChannelResponse>.Ascending(x => x.CreatedDate))
													.Bind(out var messages, 25)
													.Subscribe();

			_disposables.Add(messageListSubscription);
			viewModelToReturn.Messages = messages;

			return viewModelToReturn;
		}
	}
}
