/*
 * Saves edits made on a TicketFilterDetailsViewModel by copying its fields into a
 * FilterUpdateDetails and sending it to the ticket filter API's Update call, keyed by the filter
 * id as a string. The success toast text is empty. On success the view model is told its filter
 * data was updated through OnFilterDataUpdated.
 */
using System.Linq;
using System.Threading.Tasks;

using WELVIZO.Commands;
using WELVIZO.Commands.BaseCommands;
using WELVIZO.Extensions;
using WELVIZO.Model;
using WELVIZO.Model.FilterRelated;
using WELVIZO.Model.Utilities;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.Interfaces;
using WELVIZO.ViewModels.FilterRelated;

namespace WELVIZO.Commands.FilterRelated
{
    internal class SaveFilterChangesAsyncCommandBuilder : RestCallCommandBuilder
    {
        private readonly TicketFilterDetailsViewModel _vm;
        /// <summary>
        /// Fixed to an empty string, so this command supplies no success message of its own.
        /// </summary>
        protected override string SuccessToastContent { get; } = string.Empty;

        public SaveFilterChangesAsyncCommandBuilder(TicketFilterDetailsViewModel vm, IRestService restService) : base(restService)
        {
            _vm = vm;
        }

        protected override Task<Response> ExecuteRestCall(IRestService restService)
        {
            // The model is built synchronously before the request starts, so it is a snapshot of
            // the view model's values at the moment the command runs.
            var updateModel = new FilterUpdateDetails
            {
                AssignedTo = _vm.AssignedTo,
                SelectedCategory = _vm.SelectedCategory,
                CreatedTo = _vm.CreatedTo,
                CreatedFrom = _vm.CreatedFrom,
                UpdatedFrom = _vm.UpdatedFrom,
                UpdatedTo = _vm.UpdatedTo,
                Name = _vm.Name,
                BodyContains = _vm.BodyContains,
                Email = _vm.Email,
                IncludeClosed = _vm.IncludeClosed,
                SelectedOperatorAcknowledgment = _vm.SelectedOperatorAcknowledgment,
                SelectedPriority = _vm.SelectedPriority,
                SelectedTags = _vm.SelectedTags.Select<ISelectModel, ISelectModel>(x => new SelectModel(false) { Id = x.Id, Value = x.Value }).ToList(),
                Source = _vm.Source,
                Status = _vm.Status,
                Subject = _vm.Subject,
                TicketId = _vm.TicketId,
                WithAttachmentOnly = _vm.WithAttachmentOnly
            };

            // The task from Execute is returned directly, with no await, so this method does no
            // work after the request completes.
            return restService.Execute<ITicketFilterApi>
                    (api => api.Update(_vm.Filter.Id.ToString(), updateModel));
        }

        /// <summary>
        /// This override calls OnFilterDataUpdated and does not call base.OnSuccess.
        /// </summary>
        protected override void OnSuccess()
        {
            _vm.OnFilterDataUpdated();
        }
    }
}
