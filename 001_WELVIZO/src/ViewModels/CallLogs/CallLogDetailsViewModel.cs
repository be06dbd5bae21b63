/*
 * Backs a details screen for one callback call log: it shows the call, its tags and three
 * expandable sections, and offers commands to accept, assign, resolve, note, tag, delete and phone
 * back. Navigation first passes a CallLogDetailsResponse to Prepare, which shows the log at once.
 * Load then fetches fresh details and, using their department, the tags on offer, and
 * InitializeData fills every bound property from both answers. Messenger observers set up in the
 * constructor apply results sent back by the child screens, and Resumed replays any that were
 * queued. The many enabled flags are all derived from CallLog status, its assigned operator and
 * the current operator, and NotifyCallLogStateChanged refreshes them together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using WELVIZO.Commands;
using WELVIZO.Commands.CallLogDetailsVM;
using WELVIZO.Extensions;
using WELVIZO.Messenging.Messages;
using WELVIZO.Messenging.Messages.Calls;
using WELVIZO.Messenging.Messages.CallLogClosedMessage;
using WELVIZO.Messenging.Observers;
using WELVIZO.Model;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Extensions;
using WELVIZO.Model.Navigation;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.Model.ServiceObjects.ResponseResults;
using WELVIZO.Model.Utilities;
using WELVIZO.Resources;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services;
using WELVIZO.Services.Call;
using WELVIZO.Services.Pickers;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Operators;
using MvvmCross.Exceptions;
using MvvmCross.ViewModels;
using Agent = WELVIZO.Model.ServiceObjects.People.Agent;

namespace WELVIZO.ViewModels.CallLogs
{
    public class CallLogDetailsViewModel : BaseExpandableDetailsViewModel<CallLogDetailsResponse>
    {
        #region Private Fields

        // Services
        private readonly PickOperatorService _operatorService;
        private readonly CallbackCallService _callbackCallService;
        private readonly IRestService _restService;

        private CallLog _callLog;
        private string _callLogId;
        private bool _isLoading;

        private string _phoneNumber;
        /// <summary>
        /// Stays false until InitializeData has filled Tags and StartTags, so CanSaveChanges cannot
        /// report a change during startup.
        /// </summary>
        private bool _isDataPrepared;
        #endregion

        #region Ctor

        public CallLogDetailsViewModel(IRestService restService, PickOperatorService operatorService, CallbackCallService callbackCallService)
        {          
            _restService = restService;
            _operatorService = operatorService;
            _callbackCallService = callbackCallService;
            // Ending a callback phone call opens the add-note screen; Dispose removes this handler
            // so the service's delegate no longer reaches this instance.
            _callbackCallService.Disconnected += CallbackCallServiceOnDisconnected;

            // Appends the new note to the notes section that BuildAndSetExpandableItems creates,
            // found by its element type, so it depends on that section already being built.
            MessageObservers.AddObservers(new InvokeActionMessageObserver<AddCallLogNoteResult>(
                msg =>
                {
                    // A failed note comes with no text and adds nothing.
                    if (!msg.IsSuccess) return;
                    (ExpandableItems.First(x => x is ExpandableItem<CallLogNote>) as ExpandableItem<CallLogNote>).Add(new CallLogNote
                        {
                            CommentBody = msg.NoteContent, 
                            Date = DateTime.UtcNow,
                            Name = CurrentOperator?.Username?.ToString() ?? string.Empty,
                            DurationInSeconds = msg.Duration
                        });
                })).AddObservers(
                new InvokeActionMessageObserver<CallLogClosedMvxMessage>(msg =>
                {
                    // A closed call disables every action, so all bindings are refreshed rather
                    // than only the status.
                    CallLog.Status = CallLogStatus.CallClosed;
                    RaiseAllPropertiesChanged();
                })).AddObservers(new InvokeActionMessageObserver<ItemPublishedMvxMessage<SystemTag>>(msg =>
            {
                // Contains compares the published instance against the copies held in Tags by
                // SystemTag equality, the tag's Id, so a tag already set is not added again.
                if (!Tags.Contains(msg.PublishedItem))
                {
                    // The copy is marked IsPublished = false, which CanSaveChanges counts as an
                    // unsaved change.
                    Tags.Add(new SystemTag {Id = msg.PublishedItem.Id, ItemOrder = msg.PublishedItem.ItemOrder, HexColor = msg.PublishedItem.HexColor, IsPublished = false, Tag = msg.PublishedItem.Tag});
                }
            })).AddObservers(new InvokeActionMessageObserver<CallbackDeletedMessage>(msg =>
            {
                // The call log no longer exists, so the screen closes itself.
                Close();   
            }));
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Tags as loaded, copies marked IsPublished = true; the baseline that CanSaveChanges
        /// compares against and ResetChanges restores.
        /// </summary>
        public List<SystemTag> StartTags = new List<SystemTag>();
        /// <summary>
        /// Department tags sorted by ItemOrder; AddTag hands this list to the tag picker.
        /// </summary>
        public IEnumerable<SystemTag> AvailableTags { get; private set; } = new List<SystemTag>();
        public ObservableCollection<SystemTag> Tags { get; } = new ObservableCollection<SystemTag>();
        public bool IsLoading { get => _isLoading; set => SetProperty(ref _isLoading, value); }

        public string CallLogId
        {
            get => _callLogId;
            set => SetProperty(ref _callLogId, value);
        }

        public CallLog CallLog
        {
            get => _callLog;
            set
            {
                _callLog = value;
                SetProperty(ref _callLog, value);
                RaiseAllPropertiesChanged();

            }
        }

        /// <summary>
        /// Even with some action allowed, a closed call shows none.
        /// </summary>
        public bool AreActionsEnabled => !IsClosed && (IsAcceptEnabled || IsResolveEnabled || IsAddNoteEnabled || IsAssignReassignEnabled);

        public bool IsClosed { get { return CallLog?.Status == CallLogStatus.CallClosed; } }

        public bool IsAcceptEnabled
        {
            // For example, a Waiting call whose AssignedOperatorId is 0 can be accepted; once
            // anyone holds it, Accept turns off.
            get { return CallLog?.Status == CallLogStatus.Waiting && !IsCallAssignedToAnyone; }
        }

        public bool IsResolveEnabled
        {
            // Only Waiting or Assigned calls qualify, and then only for the operator who holds
            // them; any other status gives false.
            get { return CallLog?.Status == CallLogStatus.Waiting || CallLog?.Status == CallLogStatus.Assigned ? IsCallAssignedToMe : false; }
        }

        public bool IsAssignEnabled
        {
            // Admins never get plain assign; they go through reassign instead.
            get { return !IsClosed && !IsCallAssignedToAnyone && !(CurrentOperator?.IsAdmin ?? false); }
        }

        public bool IsReassignEnabled
        {
            // The admin clause is not tied to IsClosed, so for an admin this is true on a closed
            // call as well.
            get { return (!IsClosed && IsCallAssignedToMe) || (CurrentOperator?.IsAdmin ?? false); }
        }

        public bool IsAssignReassignEnabled
        {
            get { return IsAssignEnabled || IsReassignEnabled; }
        }

        public bool IsAddNoteEnabled
        {
            get { return !IsClosed; }
        }

        public bool IsCallAssignedToAnyone
        {
            // A null CallLog falls back to "0", so an unloaded log counts as unassigned.
            get { return (CallLog?.AssignedOperatorId.ToString() ?? "0") != "0"; }
        }

        public bool IsCallAssignedToMe
        {
            // Compares the id as text with the current operator's Id; with no operator the empty
            // string never matches.
            get { return (CallLog?.AssignedOperatorId.ToString() ?? "0").Equals(CurrentOperator?.Id ?? string.Empty); }
        }

        public bool CanDeleteCall
        {
            get { return CurrentOperator?.CanDeleteCallbackItem() ?? false; }
        }

        public bool CanPhoneCall => !string.IsNullOrEmpty(PhoneNumber);
        
        public string PhoneNumber
        {
            get => _phoneNumber;
            set
            {
                // SetProperty returns true only when the value actually changed, and only then is
                // the derived CanPhoneCall raised.
                var rerun = SetProperty(ref _phoneNumber, value);
                if (rerun)
                {
                    RaisePropertyChanged<bool>(() => CanPhoneCall);
                }
            }
        }

        public override string Title => UserInterface.CallLogDetails_Name;

        #endregion

        #region Commands

        /// <summary>
        /// Each read of an expression-bodied command property builds a new command, which captures
        /// CallLogId and state at that moment.
        /// </summary>
        public MvxCommand Delete => new MvxExceptionGuardedCommand(() =>
        {
            ShowViewModel<DeleteCallLogNoteViewModel, IdNavigationData>(new IdNavigationData {Id = CallLogId});
        });

        public MvxCommand Call => new MvxExceptionGuardedCommand(async () =>
        {
            if (!CanPhoneCall)
            {
                return;
            }

            // Without the phone-state permission the call does not start; a toast explains why
            // instead.
            if (!await Mvx.IoCProvider.Resolve<IPhoneCallStatePermission>().RequestPhoneCallStatePermission())
            {
                ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, "We need phone related permissions to perform a call for you.") {Style = ToastMvxMessage.ToastStyle.Error});
                return;
            }

            _callbackCallService.StartPhoneCall("DraraLia! Callback", PhoneNumber);
        });

        /// <summary>
        /// The builder receives CallLogId when the property is read, so a binding that reads it
        /// before Prepare gets a null id.
        /// </summary>
        public MvxCommand Accept => new AcceptCallLogCommandBuilder(this, CallLogId, _restService).BuildCommand();

        public MvxCommand Assign => new MvxExceptionGuardedCommand(() =>
        {
            // Reassign is checked first, so an admin, for whom it is true, always gets the
            // operator picker rather than self-assignment.
            if (IsReassignEnabled)
            {
                new AssignCallLogCommandBuilder(_restService, _operatorService, this).BuildCommand().Execute();
            }
            else if (IsAssignEnabled)
            {
                new AssignCallLogToSelfCommandBuilder(_restService, _operatorService, this).BuildCommand().Execute();
            }
        });

        public MvxCommand Resolve => new MvxExceptionGuardedCommand(() =>
        {
            ShowViewModel<ResolveCallLogViewModel, IdNavigationData>(new IdNavigationData(CallLogId));
        });

        public MvxCommand AddNote => new MvxExceptionGuardedCommand(() =>
        {
            ShowViewModel<AddCallLogNoteViewModel, CallIdNavigationData>(new CallIdNavigationData {Id = CallLogId});
        });

        public MvxCommand<object> ItemTapped => new MvxExceptionGuardedCommand<object>(item =>
        {
         
        });

        public MvxCommand AddTag => new MvxExceptionGuardedCommand(() =>
        {
            ShowViewModel<CallbackTagsViewModel, IEnumerable<SystemTag>>(AvailableTags);
        });

        public MvxCommand<string> RemoveTag => new MvxExceptionGuardedCommand<string>(item =>
        {
            // Matches by the tag's text and removes only the first match.
            var tag = Tags.FirstOrDefault(x => x.Tag.Equals(item));
            if (tag != null)
            {
                Tags.Remove(tag);
            }
        });

        /// <summary>
        /// Puts back the exact StartTags instances, which still carry IsPublished = true, so
        /// CanSaveChanges can return to false.
        /// </summary>
        public MvxCommand ResetChanges => new MvxExceptionGuardedCommand(() =>
        {
            Tags.Clear();
            Tags.AddRange(StartTags);
        });

        public MvxCommand SaveTagsChanges => new SaveCallTagsChangesCommandBuilder(this, _restService).BuildCommand();

        public bool CanSaveChanges
        {
            get
            {
                if (!_isDataPrepared)
                {
                    return false;
                }

                // A tag added through the picker is unpublished and marks a change.
                if (Tags.Any(x => !x.IsPublished))
                    return true;

                // A loaded tag missing from Tags marks a removal. For example, with StartTags {A,
                // B}, removing B makes Contains(B) false and this returns true.
                foreach (var tag in StartTags)
                {
                    if (!Tags.Contains(tag))
                        return true;
                }

                return false;
            }
        }

        #endregion

        public override void Prepare(CallLogDetailsResponse parameter)
        {
            // Shows the passed-in call log straight away; InitializeData rebuilds it from the
            // loaded details.
            CallLogId = parameter.Id;
            CallLog = parameter.BuildCallLog();
            base.Prepare(parameter);
        }

        private void InitializeData(CallLogDetailsResponse parameter, IEnumerable<SystemTag> results)
        {
            AvailableTags = results.OrderBy(x => x.ItemOrder).ToList();
            // Keeps only the department tags whose Ids appear in the call's tag list, in
            // ItemOrder; an Id with no matching department tag is dropped.
            StartTags = AvailableTags.Where(x => parameter.Tags.Contains(x.Id)).Select(x => new SystemTag
                                                                                             {Id = x.Id, ItemOrder = x.ItemOrder, HexColor = x.HexColor, IsPublished = true, Tag = x.Tag}).ToList();
            Tags.Clear();
            Tags.AddRange(StartTags);
            // CanSaveChanges is read from Tags, so every add, remove or clear re-raises it.
            Tags.CollectionChanged += (e, a) => { RaisePropertyChanged(nameof(CanSaveChanges)); };
            CallLog = parameter.BuildCallLog();

            // Takes the value of the detail whose CrmId is "36"; without one the number is empty
            // and CanPhoneCall is false.
            PhoneNumber = parameter.CallDetails?.FirstOrDefault(x => x.CrmId == "36")?.Value ?? string.Empty;

            BuildAndSetExpandableItems(parameter);
            // Set last, then raised, so the save state is computed once from the finished data.
            _isDataPrepared = true;
            RaisePropertyChanged(nameof(CanSaveChanges));
        }

        public override async Task Load()
        {
            await base.Load();
            try
            {
                IsLoading = true;

                // The lambda captures this local, so the request uses the id held when Load began.
                var callLogId = CallLogId;

                Response<ApiResponseWithStatus<CallLogDetailsResponse>> callLogDetails = await _restService.Execute<ICallLogApi, ApiResponseWithStatus<CallLogDetailsResponse>>(api => api.Get(callLogId, default(CancellationToken)));

                var details = callLogDetails.BuildApplicationResponse();
                if (!details.IsSuccess)
                {
                    ServicesLocation.Messenger.Publish(new MessageMvxDialog(this) {Title = "Error", Message = details.FormattedErrorMessages, ActionOnDismiss = Close});
                    return;
                }

                // The tag request needs the department of the loaded call, so the two requests
                // must run in this order.
                var departmentId = details.Results.DepartmentId;
                Response<LHApiResponse<IEnumerable<SystemTag>>> availableTags =
                    await _restService.Execute<IClientApi, LHApiResponse<IEnumerable<SystemTag>>>(api => api.GetAvailableTags(departmentId, default(CancellationToken)));

                if (!availableTags.IsSuccess)
                {
                    // Each failure shows a dialog whose dismissal closes the screen, and skips
                    // InitializeData.
                    ServicesLocation.Messenger.Publish(new MessageMvxDialog(this) {Title = "Error", Message = availableTags.FormattedErrorMessages, ActionOnDismiss = Close});
                    return;
                }

                InitializeData(callLogDetails.Results.Payload, availableTags.Results.Payload);
                IsLoading = false;
                // Asked for only after a successful load, once the data is in place.
                ServicesLocation.Messenger.Publish(new RequestCallLogTutorialMessage(this));
            }
            catch (Exception exception)
            {
                ServicesLocation.ExceptionGuard.OnException(exception);
                ServicesLocation.Messenger.Publish(new MessageMvxDialog(this)
                {
                    Title = "Error", Message = "Unable to retrieve visitor details. Please try again later.",
                    ActionOnDismiss = () =>
                    {
                        Close();
                    }
                });
            }
            finally
            {
                // Published on every path, including the early returns and the exception.
                ServicesLocation.Messenger.Publish(new CallbackDetailsLoadedMvxMessage(this));
            }
        }

        private void BuildAndSetExpandableItems(CallLogDetailsResponse callLogDetails)
        {
            // Sections come in the order details, notes, history; the note observer finds the
            // notes section by its element type, not by position.
            var items = new List<IEnumerable<object>>
            {
                new ExpandableItem<CallLogDetailProperty>(callLogDetails.CallDetails)
                                {Header = UserInterface.CallLogDetails_DetailsHeader},
                new ExpandableItem<CallLogNote>(callLogDetails.Notes)
                                {Header = UserInterface.CallLogDetails_NotesHeader},
                new ExpandableItem<CallLogHistory>(callLogDetails.CallHistory)
                                {Header = UserInterface.CallLogDetails_HistoryHeader}
            };

            ExpandableItems = items;
        }

        public override void Resumed()
        {
            base.Resumed();
            // Messages of these four types held in the queue are resent and cleared, so the
            // observers registered in the constructor now apply them.
            ServicesLocation.MessageQueue.ResendAndClearMessages<AddCallLogNoteResult>();
            ServicesLocation.MessageQueue.ResendAndClearMessages<CallLogClosedMvxMessage>();
            ServicesLocation.MessageQueue.ResendAndClearMessages<ItemPublishedMvxMessage<SystemTag>>();
            ServicesLocation.MessageQueue.ResendAndClearMessages<CallbackDeletedMessage>();
        }

        public override void Paused()
        {
            base.Paused();

            // Other screens get the call log's current state; before it exists there is nothing to
            // send.
            if (CallLog != null)
            {
                ServicesLocation.Messenger.Publish(new CallLogUpdatedMvxMessage(CallLog, this));
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            _callbackCallService.Disconnected -= CallbackCallServiceOnDisconnected;
        }

        private void CallbackCallServiceOnDisconnected()
        {
            // The call is stopped before the note screen opens, and the screen is passed
            // RecentCallDuration so the note can record how long the call took.
            _callbackCallService.StopPhoneCall();
            ShowViewModel<AddCallLogNoteViewModel, CallIdNavigationData>(new CallIdNavigationData {Id = CallLogId, Duration = _callbackCallService.RecentCallDuration});
        }

        protected override void OnCurrentOperatorChanged()
        {
            base.OnCurrentOperatorChanged();
            // Assigned-to-me and the admin rules depend on the operator, so the derived flags must
            // be recomputed.
            NotifyCallLogStateChanged();
        }

        /// <summary>
        /// Raises every derived flag and CallLog itself, refreshes the log's title and subtitle,
        /// and asks again for the tutorial, because the actions it covers may have changed.
        /// </summary>
        public void NotifyCallLogStateChanged()
        {
            RaisePropertyChanged(() => IsClosed);
            RaisePropertyChanged(() => IsCallAssignedToAnyone);
            RaisePropertyChanged(() => IsAcceptEnabled);
            RaisePropertyChanged(() => IsAssignReassignEnabled);
            RaisePropertyChanged(() => IsCallAssignedToMe);
            RaisePropertyChanged(() => IsResolveEnabled);
            RaisePropertyChanged(() => CallLog);
            CallLog?.OnTitleSubtitleChanged();
            ServicesLocation.Messenger.Publish(new RequestCallLogTutorialMessage(this));
        }
    }
}
