/*
 * Gathers the data for the add-callback form through three REST calls made one after another: form
 * settings, departments, then the form window for the first setting's window id. If any call
 * fails, the method stops and returns that failure converted to AddCallbackDetails. Departments
 * are narrowed to the current operator's own when the operator may view only their department.
 * OnSuccess opens AddNewCallLogViewModel with the assembled details.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Extensions;
using WELVIZO.Model.ServiceObjects.DepartamentRelated;
using WELVIZO.Model.Ticket;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Model.Department;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.CallLogs;
using WELVIZO.ViewModels.Tabs;

namespace WELVIZO.Commands
{
    public class TransferToAddCallLogAsyncGuardedCommandBuilder : BaseCommands.RestCallCommandBuilder<AddCallbackDetails>
    {
        private readonly CallLogsListViewModel _listViewModel;

        public TransferToAddCallLogAsyncGuardedCommandBuilder(CallLogsListViewModel listViewModel, IRestService restService)
            : base(restService)
        {
            _listViewModel = listViewModel;
        }

        protected override async Task<Response<AddCallbackDetails>> ExecuteRestCall(IRestService restService)
        {
            // Each call passes a default CancellationToken, so none of them can be cancelled once
            // started.
            var response = await restService.Execute((ICallLogApi api) => api.GetFormSetting(default(CancellationToken)));

            if (!response.IsSuccess)
            {
                return response.CloneFailedResponse<AddCallbackDetails>();
            }

            var departmentsResponse =
                await restService.Execute((IOperatorsApi api) => api.GetDepartments(default(CancellationToken)));

            bool shouldViewOperatorsInMy = _listViewModel.CurrentOperator.ShouldViewAgentsInMyDepartmentOnly();

            if (!departmentsResponse.IsSuccess)
            {
                return departmentsResponse.CloneFailedResponse<AddCallbackDetails>();
            }

            // The filter keeps every department when the flag is false; when true, it keeps only
            // ids found in CurrentOperator.Departments. For example, with operator departments {3,
            // 7}, departments 3 and 7 are kept and department 5 is dropped. The LINQ query is
            // deferred, so it runs only when AvailableDepartments is enumerated.
            var departments = departmentsResponse.IsSuccess
                ? departmentsResponse.Results.Payload
                    .Where(x => !shouldViewOperatorsInMy | _listViewModel.CurrentOperator.Departments.Select(y => y.Id).Contains(x.DepartmentId))
                    .Select(x => new Department { Name = x.DepartmentName, Id = x.DepartmentId, Description = x.DepartmentDescription, Email = x.DepartmentEmail})
                : Enumerable.Empty<Department>();

            string system = "callback";

            // This falls back to 0 when the settings payload is null or empty, and the window
            // request is still made with that id.
            long viewId = response.Results.Payload?.FirstOrDefault()?.WindowId ?? 0;

            var windowResponse = await restService.Execute((IFormApi api) => api.GetFormWindow(system, viewId, default(CancellationToken)));

            if (!windowResponse.IsSuccess)
            {
                return windowResponse.CloneFailedResponse<AddCallbackDetails>();
            }

            return new Response<AddCallbackDetails>(new AddCallbackDetails
            {
                AvailableDepartments = departments,
                FormSettings = response.Results.Payload,
                FormWindowFields = windowResponse.Results.Payload.Distinct(),
                CurrentViewId = viewId
            });
        }

        protected override void OnSuccess(AddCallbackDetails responseResult)
        {
            _listViewModel.ShowViewModel<AddNewCallLogViewModel, AddCallbackDetails>(responseResult);
        }
    }
}
