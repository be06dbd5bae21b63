/*
 * Screen combining an injected department list and an operator list of the subclass's type. Load
 * points DepartmentTapped at TransferToDepartment, starts both child loads without awaiting them,
 * then runs the base load. Paused and Resumed are forwarded to each child only when its state
 * differs. Setting SelectedDepartment pushes that department's agents into the operator list and
 * updates IsAnyDepartmentSelected; ClearSelectedDepartment sets it to null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WELVIZO.Commands;
using WELVIZO.Commands.ProfileVM;
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects.DepartamentRelated;
using WELVIZO.Model.Utilities;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Injection;
using WELVIZO.ViewModels.Operators;
using MvvmCross;
using MvvmCross.Commands;
using People = WELVIZO.Model.ServiceObjects.People;

namespace WELVIZO.ViewModels.Base.Operators
{
    public abstract class BaseOperatorViewModel<TDepartmentOperatorListViewModel> : BaseApplicationMvxViewModel<WrappedValueType<bool>>
    where TDepartmentOperatorListViewModel : BaseOperatorListViewModel
    {
        private readonly IRestService _restService;

        /// <summary>
        /// Agents of the selected department, or null once the selection is cleared.
        /// </summary>
        private IEnumerable<People.Agent> _selectedDepartment;

        public BaseOperatorViewModel(IRestService restService)
        {
            _restService = restService;
        }

        /// <summary>
        /// Chosen by each subclass and passed to the transfer command.
        /// </summary>
        protected abstract bool ShowOnlineOperatorOnly { get; }

        /// <summary>
        /// Marked for property injection by type; must be set before Load, Paused or Resumed use
        /// it.
        /// </summary>
        [Inject]
        public TDepartmentOperatorListViewModel OperatorListViewModel { get; set; }

        [Inject]
        public DepartmentListViewModel DepartmentListViewModel { get; set; }

        public IEnumerable<People.Agent> SelectedDepartment
        {
            get => _selectedDepartment;
            set
            {
                if (SetProperty(ref _selectedDepartment, value))
                {
                    // SetDepartment returns early on null, so clearing the selection leaves the
                    // previous agents listed while IsAnyDepartmentSelected turns false.
                    OperatorListViewModel.SetDepartment(value);

                    IsAnyDepartmentSelected = value != null;
                    RaisePropertyChanged(() => IsAnyDepartmentSelected);
                }
            }
        }

        /// <summary>
        /// Has a public setter, but change notification is raised only from SelectedDepartment.
        /// </summary>
        public bool IsAnyDepartmentSelected { get; set; }

        public override Task Load()
        {
            // Reading TransferToDepartment builds a new command bound to this view model, which
            // the department list then invokes on tap.
            DepartmentListViewModel.DepartmentTapped = TransferToDepartment;
            
            // The child Load tasks are not awaited, so this Load completes through base.Load
            // without waiting for them.
            OperatorListViewModel.Load();
            DepartmentListViewModel.Load();
            return base.Load();
        }

        public override void Resumed()
        {
            base.Resumed();
            // The IsPaused checks mean a child is resumed only if it is paused, and paused only if
            // it is running, so neither gets a repeated call.
            if (OperatorListViewModel.IsPaused)
            {
                OperatorListViewModel.Resumed();
            }

            if (DepartmentListViewModel.IsPaused)
            {
                DepartmentListViewModel.Resumed();
            }
        }

        public override void Paused()
        {
            base.Paused();
            if (!OperatorListViewModel.IsPaused)
            {
                OperatorListViewModel.Paused();
            }

            if (!DepartmentListViewModel.IsPaused)
            {
                DepartmentListViewModel.Paused();
            }
        }

        /// <summary>
        /// OperatorStatusService is resolved from the container on each read, along with a new
        /// command.
        /// </summary>
        public MvxCommand ToggleUserStatusCommand =>
            new ToggleUserStatusCommandBuilder<WrappedValueType<bool>>(this,
                                                      Mvx.Resolve<OperatorStatusService>())
               .BuildCommand();

        public MvxCommand<LoadableItemViewModel<Department>> TransferToDepartment =>
            new TransferToOperatorAsyncCommandBuilder<TDepartmentOperatorListViewModel>(_restService, this, ShowOnlineOperatorOnly)
               .BuildCommand();

        public MvxCommand ClearSelectedDepartment => new MvxExceptionGuardedCommand(
            () =>
            {
                // Goes through the setter, so the operator list and IsAnyDepartmentSelected are
                // updated as well.
                SelectedDepartment = null;
            });
    }
}
