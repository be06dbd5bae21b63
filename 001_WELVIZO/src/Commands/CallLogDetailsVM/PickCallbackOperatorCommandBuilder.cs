/*
 * Lets the user pick a callback operator for a new call log form. It opens the operator picker,
 * awaits the pick service's result and, on success, writes the chosen operator into the first
 * AssignOperatorForm found among the form's field items.
 */
using System.Linq;
using System.Threading.Tasks;
using WELVIZO.Commands.BaseCommands;
using WELVIZO.Model.AddForm;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Model.Utilities;
using WELVIZO.Services.Pickers;
using WELVIZO.ViewModels.CallLogs;
using WELVIZO.ViewModels.Operators;

namespace WELVIZO.Commands.CallLogDetailsVM
{
    public class PickCallbackOperatorCommandBuilder : AsyncGuardedCommandBuilder
    {
        private readonly PickOperatorService _pickItemService;
        private readonly AddNewCallLogViewModel _addNewCallLogViewModel;

        public PickCallbackOperatorCommandBuilder(PickOperatorService pickItemService,
            AddNewCallLogViewModel addNewCallLogViewModel)
        {
            _pickItemService = pickItemService;
            _addNewCallLogViewModel = addNewCallLogViewModel;
        }

        protected override async Task ExecuteCommandAction()
        {
            _addNewCallLogViewModel
                .ShowViewModel<PickOperatorViewModel, WrappedValueType<bool>>(
                    new WrappedValueType<bool>(false));

            var pickResult = await _pickItemService.PickOperator();

            // A cancelled or failed pick leaves the form untouched.
            if (!pickResult.IsSuccess)
            {
                return;
            }

            // Flattens the Items of every field group and takes the first AssignOperatorForm; if
            // none exists, the picked operator is dropped without error.
            var field =
                _addNewCallLogViewModel.FormFields.SelectMany(x => x.Items.Cast<object>()).FirstOrDefault(
                        x => x is AssignOperatorForm)
                    as AssignOperatorForm;

            if (field != null)
            {
                field.AssignedOperator = pickResult.Results;
            }
        }
    }
}
