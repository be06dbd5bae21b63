/*
 * Lets the user choose an operator while filling in a new ticket. It shows PickOperatorViewModel
 * with a wrapped false value, then awaits the pick service's result. The chosen agent is written
 * into the first AssignOperatorForm found among the items of all the form fields.
 */
using WELVIZO.Model.Utilities;
using WELVIZO.ViewModels;
using WELVIZO.ViewModels.Tickets;
using System.Linq;
using System.Threading.Tasks;
using WELVIZO.Commands.BaseCommands;
using WELVIZO.ViewModels.Operators;
using WELVIZO.Services.Pickers;

namespace WELVIZO.Commands.TicketDetailsVM
{
    public class PickTicketOperatorCommandBuilder : AsyncGuardedCommandBuilder
    {
        private readonly PickOperatorService _pickItemService;
        private readonly AddNewTicketViewModel _addNewTicketViewModel;

        public PickTicketOperatorCommandBuilder(PickOperatorService pickItemService, AddNewTicketViewModel addNewTicketViewModel)
        {
            _pickItemService = pickItemService;
            _addNewTicketViewModel = addNewTicketViewModel;
        }

        protected override async Task ExecuteCommandAction()
        {
            _addNewTicketViewModel.ShowViewModel<PickOperatorViewModel, WrappedValueType<bool>>(new WrappedValueType<bool>(false));

            Response<Model.ServiceObjects.People.Agent> resultResponse = await _pickItemService.PickOperator();

            // A failed or empty pick returns without touching the form.
            if (!resultResponse.IsSuccess)
            {
                return;
            }

            // Flattens every field's Items into one sequence and takes the first
            // AssignOperatorForm. For example, with fields [A: {text item}, B:
            // {AssignOperatorForm}], it finds the form in B. If there are no such items, the
            // result is null.
            var assignOperator = _addNewTicketViewModel.FormFields.SelectMany(x => x.Items.Cast<object>()).FirstOrDefault(x => x is Model.AddForm.AssignOperatorForm) as Model.AddForm.AssignOperatorForm;

            if (assignOperator != null)
            {
                // Only the first matching form is updated; any later AssignOperatorForm items keep
                // their value.
                assignOperator.AssignedOperator = resultResponse.Results;
            }
        }
    }
}
