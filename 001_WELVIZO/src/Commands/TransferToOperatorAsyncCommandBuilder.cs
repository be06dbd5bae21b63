/*
 * Loads the operators of a chosen department and hands them to the operator view model as its
 * selected department, or reports why it cannot. A constructor flag picks between requesting only
 * online operators or all of them, and the department item shows as loading meanwhile. Results are
 * applied through actions queued with EnqueueAfterCommandExecuted. On success the list must
 * contain someone besides the current operator, each agent is tagged with a copy of the
 * department, and the list is assigned. On failure the formatted errors become an error toast.
 */
using System.Linq;
using System.Threading.Tasks;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects.DepartamentRelated;
using WELVIZO.Model.Utilities;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.Base.Operators;

namespace WELVIZO.Commands
{
    /// <summary>
    /// Initiate transfer to one of the also operator for given department
    /// </summary>
    public class TransferToOperatorAsyncCommandBuilder<TViewModel> : AsyncGuardedCommandBuilder<LoadableItemViewModel<Department>> where TViewModel : BaseOperatorListViewModel
    {
        private readonly IRestService _restService;
        private readonly BaseOperatorViewModel<TViewModel> _operatorViewModel;
        /// <summary>
        /// When true, only online operators are requested; when false, every operator of the
        /// department.
        /// </summary>
        private readonly bool _showOnlineOnly;

        public TransferToOperatorAsyncCommandBuilder(IRestService restService, BaseOperatorViewModel<TViewModel> operatorViewModel, bool showOnlineOnly)
        {
            _restService = restService;
            _operatorViewModel = operatorViewModel;
            _showOnlineOnly = showOnlineOnly;
        }
        protected override async Task ExecuteCommandAction(LoadableItemViewModel<Department> item)
        {
            try
            {
                item.IsLoading = true;

                var departmentId = item.Item.Id;
                // Declared up front so both endpoint branches assign one variable, which is set
                // after either await.
                Response<Model.ApiResponses.LHApiResponse<System.Collections.Generic.IEnumerable<Model.ServiceObjects.People.Agent>>> departmentResponse = null;
                
                if (_showOnlineOnly)
                {
                    departmentResponse = await _restService.Execute((IOperatorsApi api) => api.GetDepartmentWithOnlineOperators(departmentId, default));
                }
                else
                {
                    departmentResponse = await _restService.Execute((IOperatorsApi api) => api.GetDepartment(departmentId, default));
                }

                if (departmentResponse.IsSuccess)
                {
                    EnqueueAfterCommandExecuted(() =>
                    {
                        var operators = departmentResponse.Results.Payload;

                        // Passes only if some operator's Id differs from the current operator's. A
                        // payload holding just the current operator (say Id 7 with
                        // CurrentOperator.Id 7), or an empty payload, shows the dialog and
                        // returns, leaving SelectedDepartment unchanged.
                        if (!operators.Any(x => x.Id != _operatorViewModel.CurrentOperator.Id))
                        {
                            ServicesLocation.Messenger.Publish(new MessageMvxDialog(this)
                            {
                                Title = "Empty department",
                                Message = "Requested department does not have any operators available."
                            });

                            return;
                        }

                        foreach (var _agent in departmentResponse.Results.Payload)
                        {
                            // Each agent gets a fresh Department copied from the item's
                            // Description, Name, Email and Id, so the agents carry the department
                            // they were loaded for.
                            _agent.Department = new Department
                            {
                                Description = item.Item.Description,
                                Name = item.Item.Name,
                                Email = item.Item.Email,
                                Id = item.Item.Id
                            };
                        }


                        _operatorViewModel.SelectedDepartment = departmentResponse.Results.Payload;
                    });
                }
                else
                {
                    EnqueueAfterCommandExecuted(() =>
                    {
                        ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, departmentResponse.FormattedErrorMessages)
                        {
                            Style = ToastMvxMessage.ToastStyle.Error
                        });
                    });
                }
            }
            finally
            {
                // Runs even if the request throws, so the item does not stay in the loading state.
                item.IsLoading = false;
            }
        }
    }
}
