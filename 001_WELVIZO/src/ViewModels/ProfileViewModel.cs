/*
 * Exposes the signed-in operator's profile for display, together with a command that toggles their
 * status through OperatorStatusService. Every display property reads CurrentOperator on each
 * access. For that reason OnCurrentOperatorChanged and the IsOperatorOnline override re-announce
 * them whenever the base class reports a new operator or online state.
 */
using WELVIZO.Commands;
using WELVIZO.Commands.Login;
using WELVIZO.Commands.ProfileVM;
using WELVIZO.Hints;
using WELVIZO.Model.ServiceObjects.DepartamentRelated;
using WELVIZO.Model.ServiceObjects.People;
using System.Collections.Generic;
using WELVIZO.Model.People;
using WELVIZO.Services;
using WELVIZO.ViewModels.Base;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels
{
    public class ProfileViewModel : BaseApplicationMvxViewModel<string>
    {
        private readonly OperatorStatusService _operatorStatusService;
        private string _intervalRefreshValue;

        /// <summary>
        /// Status and IsOnline are derived from this flag and from CurrentOperator, so both are
        /// raised again after the base setter has run.
        /// </summary>
        public override bool IsOperatorOnline
        {
            get => base.IsOperatorOnline;

            set
            {
                base.IsOperatorOnline = value;
                RaisePropertyChanged(nameof(Status));
                RaisePropertyChanged(nameof(IsOnline));
            }
        }
        
        /// <summary>
        /// Every property that reads CurrentOperator is raised here; a new property built on
        /// CurrentOperator needs a line of its own, or bindings will show stale values.
        /// </summary>
        protected override void OnCurrentOperatorChanged()
        {
            RaisePropertyChanged(nameof(Id));
            RaisePropertyChanged(nameof(FullName));
            RaisePropertyChanged(nameof(DepartmentNames));
            RaisePropertyChanged(nameof(Mail));
            RaisePropertyChanged(nameof(ImageUrl));
            RaisePropertyChanged(nameof(IsOnline));
            RaisePropertyChanged(nameof(Person));
            RaisePropertyChanged(nameof(Status));
        }

        /// <summary>
        /// A new adapter wraps CurrentOperator on every read; it is not cached.
        /// </summary>
        public PersonAdapter Person => new PersonAdapter(CurrentOperator);

        /// <summary>
        /// While CurrentOperator is unset, the properties fall back to null, or to Offline for
        /// Status.
        /// </summary>
        public string Id => CurrentOperator?.Id;
        
        public string FullName => CurrentOperator?.Fullname;

        public IEnumerable<Department> DepartmentNames => CurrentOperator?.Departments;

        public string Mail => CurrentOperator?.Email;

        public string ImageUrl => CurrentOperator?.ImageUrl;

        public PersonStatus Status => CurrentOperator?.Status ?? PersonStatus.Offline;

        public bool IsOnline => IsOperatorOnline;

        /// <summary>
        /// The builder receives this view model and the status service, and a new command is built
        /// on each read.
        /// </summary>
        public MvxCommand ToggleStatus => new ToggleUserStatusCommandBuilder<string>(this, _operatorStatusService).BuildCommand();

        public ProfileViewModel( OperatorStatusService operatorStatusService)
        {
            _operatorStatusService = operatorStatusService;
        }

        /// <summary>
        /// Only shows the tab bar again, undoing the hide done by MainViewModel's ProfileCommand.
        /// </summary>
        public async override void Close()
        {
            await PresentationChange(new ChangeTabBarStateHint { IsVisible = true });

        }
    }
}
