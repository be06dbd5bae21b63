/*
 * Operator list used to pick an operator within a department. Tapping an agent publishes a
 * list-closed message, hands the agent to PickOperatorService and raises Closed. Closing without a
 * pick asks the service to cancel if the pick has not completed, then raises Closed.
 */
using System;
using WELVIZO.Commands;
using WELVIZO.Messenging.Messages.Operators;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Services.Pickers;
using WELVIZO.Services.Rest;
using static WELVIZO.Services.ServicesLocation;
using WELVIZO.ViewModels.Base.Operators;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels.Operators
{
    public class DepartmentPickOperatorListViewModel : BaseOperatorListViewModel
    {
        readonly PickOperatorService _pickItemService;

        public DepartmentPickOperatorListViewModel(IRestService restService,
            PickOperatorService pickItemService)
            : base(restService)
        {
            _pickItemService = pickItemService;
        }

        /// <summary>
        /// Returns false, which turns off operator removal for this picker list.
        /// </summary>
        public override bool ShouldRemoveOperator => false;

        public override MvxCommand<Agent> ItemTapped => new MvxExceptionGuardedCommand<Agent>(agent =>
            {
                // The message is published before the pick is reported, so listeners learn of the
                // close first.
                Messenger.Publish(new OperatorsListClosedMvxMessage(this));

                _pickItemService.OnOperatorPicked(agent);

                // The null check covers the case of no subscriber. PickOperatorViewModel.Load
                // subscribes its Close to this event.
                Closed?.Invoke();
            });

        public override MvxCommand CloseCommand => new MvxExceptionGuardedCommand(() =>
            {
                _pickItemService.CancelIfNotCompleted();
                Closed?.Invoke();
            });

        public event Action Closed;
    }
}
