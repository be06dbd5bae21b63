/*
 * Holds an editable copy of a saved ticket filter's conditions. Prepare copies them from the
 * details response in the navigation data. The save and remove commands are built from this view
 * model and the REST service. After a save, OnFilterDataUpdated writes the edited name onto
 * Filter. The auto-properties raise no change notifications themselves, so the view sees new
 * values only when RaiseAllPropertiesChanged runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELVIZO.Commands.FilterRelated;
using WELVIZO.Model.FilterRelated;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.RestApi.Model.Navigation;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels.FilterRelated
{
    /// <summary>
    /// A saved ticket filter's conditions, which the operator can change and save, or delete the
    /// filter.
    /// </summary>
    public class TicketFilterDetailsViewModel : BaseApplicationMvxViewModel<TicketFilterDetailsNavigationData>
    {
        private readonly IRestService _restService;

        public TicketFilterDetailsViewModel(IRestService restService)
        {
            _restService = restService;
        }

        public Filter Filter { get; private set; }
        public string Name { get; set; }
        public string AssignedTo { get; set; }
        public string SelectedCategory { get; set; }
        public DateTime? CreatedFrom { get; set; }
        public DateTime? CreatedTo { get; set; }
        public DateTime? UpdatedFrom { get; set; }
        public DateTime? UpdatedTo { get; set; }
        public string BodyContains { get; set; }
        public string Email { get; set; }
        public bool IncludeClosed { get; set; }
        public string SelectedOperatorAcknowledgment { get; set; }
        public string SelectedPriority { get; set; }
        public List<ISelectModel> SelectedTags { get; set; } = new List<ISelectModel>();
        public string Source { get; set; }
        public string Status { get; set; }
        public string Subject { get; set; }
        public string TicketId { get; set; }
        public bool WithAttachmentOnly { get; set; }

        /// <summary>
        /// Each read builds a new command, and the builder is given this view model to read the
        /// edited fields from. The same applies to the remove command.
        /// </summary>
        public MvxCommand SaveFilterCommand => new SaveFilterChangesAsyncCommandBuilder(this, _restService).BuildCommand();

        public MvxCommand RemoveFilterCommand => new RemoveFilterFromDetailsAsyncCommandBuilder(this, _restService).BuildCommand();

        public override void Prepare(TicketFilterDetailsNavigationData parameter)
        {
            Filter = parameter.Filter;
            var details = parameter.TicketFilterDetailsResponse;
            // When the details carry no name, the filter's own name is used.
            Name = details.Name ?? Filter.Name;
            AssignedTo = details.AssignedTo;
            SelectedCategory = details.SelectedCategory;
            CreatedFrom = details.CreatedFrom;
            CreatedTo = details.CreatedTo;
            UpdatedFrom = details.UpdatedFrom;
            UpdatedTo = details.UpdatedTo;
            BodyContains = details.BodyContains;
            Email = details.Email;
            IncludeClosed = details.IncludeClosed;
            SelectedOperatorAcknowledgment = details.SelectedOperatorAcknowledgment;
            SelectedPriority = details.SelectedPriority;
            // Cast and ToList make a new list, so adding or removing tags here does not change the
            // response's list. Cast throws if SelectedTags is null or holds an element that is not
            // an ISelectModel.
            SelectedTags = details.SelectedTags.Cast<ISelectModel>().ToList();
            Source = details.Source;
            Status = details.Status;
            Subject = details.Subject;
            TicketId = details.TicketId;
            WithAttachmentOnly = details.WithAttachmentOnly;
            // The base Prepare runs last, after every field has been set.
            base.Prepare(parameter);
        }

        /// <summary>
        /// After a save the list shows the filter's new name.
        /// </summary>
        public void OnFilterDataUpdated()
        {
            // Only the name is written back to Filter; the other conditions live only on this view
            // model.
            Filter.Name = Name;
            // Needed because none of the properties above raise change notifications on their own.
            RaiseAllPropertiesChanged();
        }
    }
}
