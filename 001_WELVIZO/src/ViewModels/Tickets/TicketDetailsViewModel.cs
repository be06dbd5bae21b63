/*
 * Shows one ticket and lets the operator act on it. Prepare stores the ticket id, then Load
 * fetches the ticket and, using its department, the tags that department offers; InitializeData
 * fills the tag lists, the expandable sections and the permission flags. Observers registered in
 * the constructor react to messages from other screens: they add new notes, add picked tags and
 * update watchers in place, and they close this screen once the ticket is resolved. Tags is the
 * working set the user edits, while StartTags keeps the published set for CanSaveChanges and
 * ResetChanges to compare against. Every command is built anew on each read, some by builders
 * given this view model and the REST service, others as inline guarded lambdas.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using WELVIZO.Commands;
using WELVIZO.Commands.TicketDetailsVM;
using WELVIZO.Extensions;
using WELVIZO.Messenging.Messages;
using WELVIZO.Messenging.Messages.Tickets;
using WELVIZO.Messenging.Observers;
using WELVIZO.Messenging.Observers.Base;
using WELVIZO.Model;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Navigation;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Model.Requests;
using WELVIZO.Resources;
using WELVIZO.RestApi;
using WELVIZO.Services;
using WELVIZO.Services.Pickers;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace WELVIZO.ViewModels.Tickets
{
    public class TicketDetailsViewModel : BaseExpandableDetailsViewModel<TicketDetailsNavigationData>
    {
        private readonly IRestService _restService;
        private readonly PickOperatorService _pickItemService;

        public TicketDetailsViewModel(IRestService restService, PickOperatorService pickItemService)
        {
            _restService = restService;
            _pickItemService = pickItemService;

            MessageObservers
                .AddObservers(new InvokeActionMessageObserver<AddTicketNoteResult>(msg =>
                {
                    // The comments section is found by its element type rather than its position.
                    // First throws if the section does not exist yet, so this handler relies on
                    // BuildAndSetExpandableItems having already run.
                    ExpandableItem<Comment> comments = ExpandableItems!.First(x => x is ExpandableItem<Comment>) as ExpandableItem<Comment>;
                    // A failed note comes with no text and adds nothing.
                    if (comments != null && msg.IsSuccess)
                    {
                        // The note is added locally with a fresh Guid id and the current UTC time
                        // instead of refetching the ticket, so its id is not the server's.
                        comments.Add(new Comment
                        {
                            CreatedBy = CurrentOperator.Username,
                            Id = Guid.NewGuid().ToString(),
                            Timestamp = DateTime.UtcNow,
                            Text = msg.NoteContent
                        });
                    }
                }))
                .AddObservers(new InvokeActionMessageObserver<TicketResolvedMessage>(msg => { Close(); }))
                .AddObservers(new InvokeActionMessageObserver<ItemPublishedMvxMessage<SystemTag>>(msg =>
                {
                    // Contains uses SystemTag's own equality. The copy is added with IsPublished
                    // false, which marks it as unsaved and makes CanSaveChanges true.
                    if (!Tags.Contains(msg.PublishedItem))
                    {
                        Tags.Add(new SystemTag
                            {Id = msg.PublishedItem.Id, ItemOrder = msg.PublishedItem.ItemOrder, HexColor = msg.PublishedItem.HexColor, IsPublished = false, Tag = msg.PublishedItem.Tag});
                    }
                }))
                .AddObservers(new InvokeActionMessageObserver<ItemPublishedMvxMessage<WatchTicketRequest>>(msg =>
                {
                    // The signed-in operator now watches this ticket, or no longer does.
                    if (msg.Tag != TicketId)
                        return;
                    // Any entry with the request's operator id is dropped first, so repeated
                    // messages never duplicate a watcher. For example, with watchers [A, B] and
                    // operator B: Watch false gives [A], and Watch true gives [A, current
                    // operator], appended last.
                    var others = (Ticket.Watchers ?? Enumerable.Empty<Agent>()).Where(x => x.Id != msg.PublishedItem.OperatorId);
                    Ticket.Watchers = (msg.PublishedItem.Watch ? others.Append(CurrentOperator) : others).ToList();
                    // The sections are rebuilt from Ticket so that the watcher section shows the
                    // new list.
                    BuildAndSetExpandableItems(Ticket);
                }));
        }

        /// <summary>
        /// Set from the navigation data in Prepare. It is used by the navigation commands and to
        /// filter watch messages.
        /// </summary>
        public string TicketId { get; private set; }

        /// <summary>
        /// A placeholder that keeps Ticket non-null for bindings, Title included, before Load has
        /// finished.
        /// </summary>
        private TicketDetails _ticket = new TicketDetails {Subject = ""};

        public TicketDetails Ticket
        {
            get => _ticket;
            set
            {
                SetProperty(ref _ticket, value);
                // Title is derived from Ticket, so it has to be raised with it.
                RaisePropertyChanged(() => Title);
            }
        }

        private bool _canAcknowledgeTicket;

        public bool CanAcknowledgeTicket
        {
            get => _canAcknowledgeTicket;
            set => SetProperty(ref _canAcknowledgeTicket, value);
        }

        private bool _isLoading;
        /// <summary>
        /// Becomes true only at the end of InitializeData. Until then, operator changes skip the
        /// permission update and CanSaveChanges stays false.
        /// </summary>
        private bool _isDataPrepared;

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        protected override void OnCurrentOperatorChanged()
        {
            base.OnCurrentOperatorChanged();

            // Without this guard, an operator change before loading would evaluate permissions
            // against the placeholder ticket.
            if (_isDataPrepared)
            {
                UpdateTicketRelatedData();
            }
        }

        public override void Prepare(TicketDetailsNavigationData parameter)
        {
            // Prepare runs before Load, so Load can rely on TicketId being set.
            TicketId = parameter.TicketToNavigateFor.Id.ToString();
            base.Prepare(parameter);
        }

        public override async Task Load()
        {
            await base.Load();

            try
            {
                IsLoading = true;

                var id = TicketId;

                Response<ApiResponseWithStatus<TicketDetails>> ticketResult;
                string departmentId;

                // The ticket has to come first because its DepartmentId decides which tags to
                // request.
                ticketResult = await _restService.Execute<ITicketApi, ApiResponseWithStatus<TicketDetails>>(api => api.GetTicket(id, default(CancellationToken)));

                if (!ticketResult.IsSuccess)
                {
                    // On failure the dialog closes this screen when dismissed, and the tag request
                    // is never made.
                    ServicesLocation.Messenger.Publish(new MessageMvxDialog(this)
                    {
                        Title = "Error", Message = ticketResult.FormattedErrorMessages, ActionOnDismiss = Close
                    });
                    return;
                }

                departmentId = ticketResult.Results.Payload.DepartmentId;

                // Asks for the tags available to the ticket's department, not for the ticket's own
                // tags.
                var result = await _restService.Execute<RestApi.Rest.RealInterfaces.IClientApi, LHApiResponse<IEnumerable<SystemTag>>>(api => api.GetAvailableTags(departmentId, default(CancellationToken)));

                if (!result.IsSuccess)
                {
                    ServicesLocation.Messenger.Publish(new MessageMvxDialog(this) {Title = "Error", Message = result.FormattedErrorMessages, ActionOnDismiss = Close});
                    return;
                }

                // IsLoading is reset only on this success path; each early return and the catch
                // leave it true while the closing dialog is shown.
                InitializeData(ticketResult.Results.Payload, result.Results.Payload);
                IsLoading = false;
            }
            catch (Exception exc)
            {
                // Any exception is caught here, including one from InitializeData or
                // UpdateTicketRelatedData. It is reported, and the user gets a generic message
                // before the screen closes.
                ServicesLocation.ExceptionGuard.OnException(exc);
                ServicesLocation.Messenger.Publish(new MessageMvxDialog(this)
                    {Title = "Error", Message = "Unable to retrieve ticket details. Please try again later.", ActionOnDismiss = () => { Close(); }});
            }
        }

        public IEnumerable<SystemTag> AvailableTags { get; private set; } = new List<SystemTag>();
        public List<SystemTag> StartTags = new();

        public ObservableCollection<SystemTag> Tags { get; } = new();

        private void InitializeData(TicketDetails parameter, IEnumerable<SystemTag> results)
        {
            // Sorting by ItemOrder here also fixes the order of StartTags and of the initial Tags.
            AvailableTags = results.OrderBy(x => x.ItemOrder).ToList();

            // The ticket's tag ids are matched against AvailableTags, so ids the department does
            // not offer are dropped. For example, available [x order 1, y order 2] and ticket tags
            // [y, z] give StartTags [copy of y], marked published.
            StartTags = AvailableTags.Where(x => parameter.Tags.Contains(x.Id)).Select(x => new SystemTag
            {
                Id = x.Id, ItemOrder = x.ItemOrder, HexColor = x.HexColor, IsPublished = true, Tag = x.Tag
            }).ToList();

            Tags.Clear();
            // Tags receives the same instances as StartTags, so the Contains checks in
            // CanSaveChanges match them until they are removed.
            Tags.AddRange(StartTags);

            // Each add, remove or clear re-evaluates CanSaveChanges.
            Tags.CollectionChanged += (e, a) => { RaisePropertyChanged(() => CanSaveChanges); };

            Ticket = parameter;
            BuildAndSetExpandableItems(parameter);
            // The flag must be set before CanSaveChanges is raised and permissions are computed,
            // or both would still see unprepared data.
            _isDataPrepared = true;
            RaisePropertyChanged(() => CanSaveChanges);
            UpdateTicketRelatedData();
        }

        public void UpdateTicketRelatedData()
        {
            IsTicketAssigned = Ticket.IsAssigned;

            // A missing operator becomes -1. An id that is not an integer makes int.Parse throw a
            // FormatException.
            var currentOperatorId = int.Parse(CurrentOperator?.Id ?? "-1");
            CanAcknowledgeTicket = Ticket.CanAcknowledgeTicket(currentOperatorId);
            CanDeleteTicket = Ticket.CanDeleteTicket(CurrentOperator);
            CanAcceptTicket = Ticket.CanAcceptTicket(currentOperatorId);
            CanAssignTicket = Ticket.CanAssignTicket();
            CanReassignTicket = Ticket.CanReassignTicket(CurrentOperator);
            CanResolveTicket = Ticket.CanResolveTicket(CurrentOperator);

            // This also refreshes CanAssignReassignTicket, which has no setter of its own to raise
            // it.
            RaiseAllPropertiesChanged();

            // Publishes the current ticket so that other view models listening for ticket changes
            // can update.
            ServicesLocation.Messenger.Publish(new ItemChangedMvxMessage<TicketDetails>(this, Ticket));
        }

        private bool _canDeleteTicket;

        public bool CanDeleteTicket
        {
            get => _canDeleteTicket;
            set => SetProperty(ref _canDeleteTicket, value);
        }

        /// <summary>
        /// A new builder and command are created on every read of this property.
        /// </summary>
        public MvxCommand Delete => new DeleteTicketCommandBuilder(this, _restService).BuildCommand();

        private bool _canAcceptTicket;

        public bool CanAcceptTicket
        {
            get => _canAcceptTicket;
            set => SetProperty(ref _canAcceptTicket, value);
        }

        public MvxCommand Accept => new AcceptTicketCommandBuilder(this, TicketId, _restService).BuildCommand();

        private bool _canResolveTicket;

        public bool CanResolveTicket
        {
            get => _canResolveTicket;
            set => SetProperty(ref _canResolveTicket, value);
        }

        /// <summary>
        /// Only navigates. This screen is closed by the TicketResolvedMessage observer, not here.
        /// </summary>
        public MvxCommand Resolve => new MvxExceptionGuardedCommand(() => { ShowViewModel<ResolveTicketViewModel, IdNavigationData>(new IdNavigationData(TicketId)); });

        private bool _canAssignTicket;

        public bool CanAssignTicket
        {
            get => _canAssignTicket;
            set => SetProperty(ref _canAssignTicket, value);
        }

        private bool _canReassignTicket;

        public bool CanReassignTicket
        {
            get => _canReassignTicket;
            set => SetProperty(ref _canReassignTicket, value);
        }

        /// <summary>
        /// Read-only and derived, so it updates only through the RaiseAllPropertiesChanged call in
        /// UpdateTicketRelatedData.
        /// </summary>
        public bool CanAssignReassignTicket => CanAssignTicket || CanReassignTicket;

        public MvxCommand Assign => new AssignTicketDetailsCommandBuilder(_restService, _pickItemService, this).BuildCommand();

        public MvxCommand Reassign => new ReassignTicketCommandBuilder(_restService, _pickItemService, this).BuildCommand();

        public MvxCommand AssignReassign => new MvxExceptionGuardedCommand(() =>
        {
            // When both are allowed, reassigning is preferred over assigning.
            if (CanReassignTicket)
                Reassign.Execute();
            else
                Assign.Execute();
        });

        /// <summary>
        /// The added note comes back through the AddTicketNoteResult observer, which appends it to
        /// the comments section.
        /// </summary>
        public MvxCommand AddNote => new MvxExceptionGuardedCommand(() => { ShowViewModel<AddTicketNoteViewModel, IdNavigationData>(new IdNavigationData(TicketId)); });

        public MvxCommand AddToKnowledgeBase => new AddToKnowledgeDatabaseCommandBuilder(_restService, this).BuildCommand();

        /// <summary>
        /// The watcher screen gets the plain ticket id. Its outcome returns as a WatchTicketRequest
        /// message tagged with that id.
        /// </summary>
        public MvxCommand Watcher => new MvxExceptionGuardedCommand(() => { ShowViewModel<TicketWatcherViewModel, string>(TicketId); });

        public MvxCommand<object> ItemTapped => new MvxExceptionGuardedCommand<object>(item =>
        {
        });

        private void BuildAndSetExpandableItems(TicketDetails ticket)
        {
            // Empty or null text fields show this marker. Booleans and dates are always formatted,
            // dates with the culture's full short-time pattern "f".
            var unknown = "N/A";

            var ticketDetails = new List<TicketDetailsProperty>
            {
                new()
                {
                    Name = "Problem", Content = string.IsNullOrEmpty(ticket.Problem) ? unknown : ticket.Problem
                },
                new()
                {
                    Name = "Category", Content = string.IsNullOrEmpty(ticket.Category) ? unknown : ticket.Category
                },
                new()
                {
                    Name = "Priority", Content = string.IsNullOrEmpty(ticket.Priority) ? unknown : ticket.Priority
                },
                new()
                {
                    Name = "Created by", Content = string.IsNullOrEmpty(ticket.CreatedBy) ? unknown : ticket.CreatedBy
                },
                new() {Name = "Is ticket private?", Content = ticket.IsPrivateTicket.ToString()},
                new()
                {
                    Name = "Spam Score", Content = string.IsNullOrEmpty(ticket.SpamScore) ? unknown : ticket.SpamScore
                },
                new()
                {
                    Name = "Visitor Name",
                    Content = string.IsNullOrEmpty(ticket.VisitorName) ? unknown : ticket.VisitorName
                },
                new()
                {
                    Name = "Visitor E-Mail",
                    Content = string.IsNullOrEmpty(ticket.VisitorEmail) ? unknown : ticket.VisitorEmail
                },
                new()
                {
                    Name = "Visitor IP Address",
                    Content = string.IsNullOrEmpty(ticket.IpAddress) ? unknown : ticket.IpAddress
                },
                new()
                {
                    Name = "Host Name", Content = string.IsNullOrEmpty(ticket.HostName) ? unknown : ticket.HostName
                },
                new() {Name = "Created Date", Content = ticket.CreationTime.ToString("f")},
                new() {Name = "Recent Action Date", Content = ticket.ActionDate.ToString("f")},
                new() {Name = "Is available in knowledge base?", Content = ticket.IsAddedToKnowledge.ToString()}
            };

            // Null comments or watchers become empty sections rather than missing ones. The note
            // observer finds the comments section by type, so its position here does not matter to
            // that observer.
            var expandableItems = new List<IEnumerable<object>>
            {
                new ExpandableItem<TicketDetailsProperty>(ticketDetails) {Header = UserInterface.Ticket_Details_FieldDetails},
                new ExpandableItem<Comment>(ticket.Comments ?? Enumerable.Empty<Comment>())
                    {Header = UserInterface.TicketDetails_CommentsHeader},
                new ExpandableItem<Agent>(ticket.Watchers ?? Enumerable.Empty<Agent>()) {Header = UserInterface.TicketDetails_WatchersTitle}
            };

            // The whole list is replaced, so any reference to an earlier section no longer
            // reflects what is shown.
            ExpandableItems = expandableItems;
        }

        public override void Resumed()
        {
            base.Resumed();

            // Resends and then clears queued messages of these four types, so results posted while
            // another screen was on top reach the observers registered in the constructor.
            ServicesLocation.MessageQueue.ResendAndClearMessages<AddTicketNoteResult>();
            ServicesLocation.MessageQueue.ResendAndClearMessages<ItemPublishedMvxMessage<SystemTag>>();
            ServicesLocation.MessageQueue.ResendAndClearMessages<TicketResolvedMessage>();
            ServicesLocation.MessageQueue.ResendAndClearMessages<ItemPublishedMvxMessage<WatchTicketRequest>>();
        }

        public override string Title => Ticket.Id.ToString(CultureInfo.InvariantCulture);

        private bool isTicketAssigned;

        public bool IsTicketAssigned
        {
            get => isTicketAssigned;
            set => SetProperty(ref isTicketAssigned, value);
        }

        #region Tags

        /// <summary>
        /// The picker gets every tag the department offers. A chosen tag comes back through the
        /// ItemPublishedMvxMessage&lt;SystemTag&gt; observer.
        /// </summary>
        public MvxCommand AddTag => new MvxExceptionGuardedCommand(() => { ShowViewModel<TicketTagsViewModel, IEnumerable<SystemTag>>(AvailableTags); });

        public MvxCommand<string> RemoveTag => new MvxExceptionGuardedCommand<string>(item =>
        {
            // Tags are matched by their text, and only the first match is removed.
            var tagToBeRemoved = Tags.FirstOrDefault(x => x.Tag.Equals(item));
            if (tagToBeRemoved != null)
                Tags.Remove(tagToBeRemoved);
        });

        public MvxCommand ResetChanges => new MvxExceptionGuardedCommand(() =>
        {
            // Restores the published set as it was at load time, discarding unsaved additions and
            // undoing removals.
            Tags.Clear();
            Tags.AddRange(StartTags);
        });

        public MvxCommand SaveTagsChanges => new SaveTicketTagsChangesCommandBuilder(this, _restService).BuildCommand();

        public bool CanSaveChanges
        {
            get
            {
                // Without this check, the placeholder state would look like having changes before
                // Load completes.
                if (!_isDataPrepared)
                    return false;

                // Any unpublished tag counts as a change.
                if (Tags.Any(x => !x.IsPublished))
                    return true;

                // Otherwise, a change means some published tag was removed. For example, with
                // StartTags [a, b] and Tags [a], b is missing, so the result is true; with Tags
                // [a, b] it is false.
                return StartTags.Any(tag => !Tags.Contains(tag));
            }
        }

        #endregion
    }
}
