/*
 * Gathers everything the add-ticket screen needs through three REST calls in a fixed order: form
 * settings, then the agent departments, then the form window fields for the view picked from the
 * settings. Any failed call ends the sequence at once and returns that failure, re-typed as a
 * failed AddTicketDetails response. When all three succeed, the results are packed into one
 * AddTicketDetails, and OnSuccess opens the add-ticket view model with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WELVIZO.Commands.BaseCommands;
using WELVIZO.Model;
using WELVIZO.Model.Extensions;
using WELVIZO.Model.ServiceObjects.DepartamentRelated;
using WELVIZO.Model.Ticket;
using WELVIZO.Model.Utilities;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.Tickets;

namespace WELVIZO.Commands
{
    public class TransferToAddTicketAsyncCommandBuilder : RestCallCommandBuilder<AddTicketDetails>
    {
        /// <summary>
        /// Supplies the current operator for department filtering and is the view model that
        /// navigates in OnSuccess.
        /// </summary>
        private readonly TicketsListViewModel _listViewModel;

        public TransferToAddTicketAsyncCommandBuilder(
            TicketsListViewModel listViewModel, IRestService restService) : base(restService)
        {
            _listViewModel = listViewModel;
        }

        protected override async Task<Response<AddTicketDetails>> ExecuteRestCall(
            IRestService restService)
        {
            // This call comes first because the first setting's WindowId decides which form window
            // is requested below.
            var response =
                await restService.Execute<ITicketApi, Model.ApiResponses.ApiResponseWithStatus<List<RestApi.Model.ApiResponses.FormSettings>>>(
                    x => x.GetFormSetting(default));

            if (response.IsSuccess is false)
                return response.CloneFailedResponse<AddTicketDetails>();

            var agentsDepartments =
                await restService.Execute<IOperatorsApi, Model.ApiResponses.LHApiResponse<IEnumerable<RestApi.Model.Department.DepartmentResponse>>>(
                    x => x.GetDepartments(default));

            var shouldViewOperatorsInMy =
                _listViewModel.CurrentOperator.ShouldViewAgentsInMyDepartmentOnly();

            if (agentsDepartments.IsSuccess is false)
                return agentsDepartments.CloneFailedResponse<AddTicketDetails>();

            // The operator's own-department rule is read before the filter, but Where is lazy, so
            // the department ids are compared when AvailableDepartments is enumerated. For
            // example, with the rule on, operator departments {1, 3} and payload ids {1, 2, 3},
            // only departments 1 and 3 are kept.
            var availableDepartments = agentsDepartments.IsSuccess
                ? agentsDepartments
                   .Results
                   .Payload
                   .Where(x => shouldViewOperatorsInMy is false ||
                               _listViewModel
                                  .CurrentOperator
                                  .Departments
                                  .Select(y => y.Id)
                                  .Contains(x.DepartmentId))
                   .Select(x => new Department
                   {
                       Name = x.DepartmentName,
                       Id = x.DepartmentId,
                       Description = x.DepartmentDescription,
                       Email = x.DepartmentEmail
                   })
                : Enumerable.Empty<Department>();

            var system = "ticket";
            // An empty or null settings payload gives view id 0, and that value is still sent to
            // GetFormWindow.
            var viewId = response.Results.Payload?.FirstOrDefault()?.WindowId ?? 0;
            var formWindowResponse = await
                restService.Execute<RestApi.Rest.RealInterfaces.IFormApi,
                    Model.ApiResponses.ApiResponseWithStatus<IEnumerable<Model.ServiceObjects.FormWindowField>>>(
                    x => x.GetFormWindow(system, viewId));
            if (formWindowResponse.IsSuccess is false)
                return formWindowResponse.CloneFailedResponse<AddTicketDetails>();

            var addTicketDetails = new AddTicketDetails
            {
                AvailableDepartments = availableDepartments,
                FormSettings = response.Results.Payload,
                FormWindowFields = formWindowResponse.Results.Payload.Distinct(),
                CurrentViewId = viewId
            };
            return new Response<AddTicketDetails>(addTicketDetails);
        }

        protected override void OnSuccess(AddTicketDetails responseResult)
        {
            _listViewModel
               .ShowViewModel<AddNewTicketViewModel, AddTicketDetails>(responseResult);
        }
    }
}
