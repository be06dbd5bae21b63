/*
 * Loads departments from the operators REST API and exposes them as LoadableItemViewModel
 * wrappers. Load runs the base load, then fetches and stores the current operator. GetItems reads
 * that operator to decide whether only the operator's own departments are kept, and maps each
 * response to a Department. The DynamicData pipeline wraps every Department in the source list.
 * DepartmentTapped is a settable command for the view to bind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DynamicData;
using WELVIZO.Commands;
using WELVIZO.Model;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Extensions;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Model.Department;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.Base;
using MvvmCross.Commands;
using WELVIZO.Model.ServiceObjects.DepartamentRelated;
using WELVIZO.Model.ServiceObjects.People;

namespace WELVIZO.ViewModels.Operators
{
    public class DepartmentListViewModel : AbstractBaseListViewModel<string, Department, LoadableItemViewModel<Department>>
    {
        MvxCommand<LoadableItemViewModel<Department>> _departmentTapCommand;

        /// <summary>
        /// Returns false so the base list does not present its first-loading view for this list.
        /// </summary>
        public override bool ShouldPresentFirstLoadingView => false;

        public DepartmentListViewModel(IRestService restService)
            : base(restService)
        {
        }

        /// <summary>
        /// Transform wraps each Department from ItemsSource in a new LoadableItemViewModel. The
        /// false argument is Transform's transformOnRefresh flag, so refresh notifications do not
        /// rebuild the wrappers.
        /// </summary>
        protected override IObservable<IChangeSet<LoadableItemViewModel<Department>>> GetObservableChangeSet() =>
            ItemsSource
               .Connect()
               .Transform(
                    x => new LoadableItemViewModel<Department>(x),
                    false);

        public override async Task Load()
        {
            await base.Load();

            // CurrentOperator is assigned only after base.Load has completed.
            CurrentOperator = await GetCurrentOperator(true);
        }

        /// <summary>
        /// Gets the department list, depending on the users settings
        /// </summary>
        /// <param name="startIndex">Start index.</param>
        protected override async Task<IEnumerable<Department>> GetItems(int startIndex)
        {
            // The call goes through RestService.Execute against IOperatorsApi. The response's
            // IsSuccess flag below decides between the payload and an empty list.
            Response<LHApiResponse<IEnumerable<DepartmentResponse>>> departmentList = await RestService.Execute<IOperatorsApi, LHApiResponse<IEnumerable<DepartmentResponse>>>(api => api.GetDepartments(default));

            // This is evaluated once per call from CurrentOperator, not once per department.
            var shouldViewOperatorsInMy = CurrentOperator.ShouldViewAgentsInMyDepartmentOnly();

            // Suppose the operator belongs to departments 2 and 5 and the flag is set: a payload
            // with ids 1, 2 and 5 yields departments 2 and 5. With the flag clear, all three pass.
            // A failed response gives an empty sequence. The query is lazy, so filtering happens
            // when the caller enumerates it.
            return departmentList.IsSuccess
                       ? departmentList.Results
                                       .Payload
                                       .Where(x => shouldViewOperatorsInMy
                                                       ? CurrentOperator.Departments
                                                                        .Select(y => y.Id)
                                                                        .Contains(x.DepartmentId)
                                                       : true)
                                       .Select(x => new Department
                                       {
                                           Name = x.DepartmentName,
                                           Id = x.DepartmentId,
                                           Description = x.DepartmentDescription,
                                           Email = x.DepartmentEmail
                                       })
                       : Enumerable.Empty<Department>();
        }

        /// <summary>
        /// The property is settable so the owner can supply the tap handler. SetProperty raises the
        /// change notification.
        /// </summary>
        public MvxCommand<LoadableItemViewModel<Department>> DepartmentTapped
        {
            get => _departmentTapCommand;
            set => SetProperty(ref _departmentTapCommand, value);
        }
    }
}
