/*
 * Opens the agent list for a department the user picks in the agents tab. It marks that department
 * as selected, requests its agents, and hands the outcome to EnqueueAfterCommandExecuted instead
 * of acting on it at once. If the department has no agent other than the current operator, a
 * dialog is shown. Otherwise each agent is stamped with the department and the agents view opens.
 * A failed request raises an error toast, and the item's loading flag is cleared in every case.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.ServiceObjects.DepartamentRelated;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Model.Utilities;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.Tabs;

namespace WELVIZO.Commands
{
    public class TransferToAgentAsyncCommandBuilder : AsyncGuardedCommandBuilder<LoadableItemViewModel<Department>>
    {
        private readonly IRestService _restService;
        private readonly AgentsTabViewModel _agentsTabViewModel;

        public TransferToAgentAsyncCommandBuilder(
            IRestService restService,
            AgentsTabViewModel agentsTabViewModel)
        {
            _restService = restService;
            _agentsTabViewModel = agentsTabViewModel;
        }

        protected override async Task ExecuteCommandAction(LoadableItemViewModel<Department> item)
        {
            try
            {
                // Set before any await so the item shows as busy during the request, and the
                // finally block resets it even if the call throws.
                item.IsLoading = true;
                var items = _agentsTabViewModel.Items;
                // Every tree item is assigned, so items with the clicked Id become selected and
                // all the others are cleared.
                foreach (var departmentTreeViewItem in items)
                {
                    departmentTreeViewItem.Item.IsSelected =
                        departmentTreeViewItem.Item.Id.Equals(item.Item.Id);
                }

                var departmentId = item.Item.Id;
                var departmentResponse = await _restService.Execute<IOperatorsApi, LHApiResponse<System.Collections.Generic.IEnumerable<Agent>>>(x => x.GetDepartment(departmentId, default));

                if (departmentResponse.IsSuccess)
                {
                    EnqueueAfterCommandExecuted(() =>
                    {
                        // The check fails when the payload is empty or holds only the current
                        // operator. For example, a payload of just the caller's own Id leads to
                        // the empty-department dialog instead of navigation.
                        if (departmentResponse.Results.Payload.Any(x => x.Id != _agentsTabViewModel.CurrentOperator.Id) is false)
                        {
                            ServicesLocation.Messenger.Publish(
                                new MessageMvxDialog(this)
                                {
                                    Title = "Empty department",
                                    Message = "Requested department does not have any operators available."
                                });
                        }
                        else
                        {
                            foreach (var agent in departmentResponse.Results.Payload)
                            {
                                // Each agent gets its own new Department built from four fields of
                                // the clicked item, so the agents do not share the tree item's
                                // instance.
                                agent.Department = new Department()
                                {
                                    Description = item.Item.Description, 
                                    Name = item.Item.Name,
                                    Email = item.Item.Email,
                                    Id = item.Item.Id
                                };
                            }
                            // The navigation data carries the original tree Department together
                            // with the stamped agents.
                            _agentsTabViewModel.ShowViewModel<ViewModels.Operators.AgentsForDepartmentViewModel, DepartmentDetailsNavigationData>(
                                new DepartmentDetailsNavigationData
                                {
                                    Department = item.Item,
                                    Agents = departmentResponse.Results.Payload
                                });
                        }
                    });
                }
                else
                {
                    // On failure only the formatted API error messages reach the user, and no
                    // navigation happens.
                    EnqueueAfterCommandExecuted(() => 
                        ServicesLocation.Messenger.Publish(
                            new ToastMvxMessage(this, departmentResponse.FormattedErrorMessages) {Style = ToastMvxMessage.ToastStyle.Error}));
                }
            }
            finally
            {
                item.IsLoading = false;
            }
        }
    }
}
