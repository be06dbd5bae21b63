/*
 * Shows an existing filter's name and fields from navigation data and exposes save, discard and
 * remove commands. Prepare keeps the original FilterDetailsData so that RestoreOrginalData can
 * rebuild Name and Fields from it. Each command getter builds a new command, and save and remove
 * resolve IRestService from the container on every read.
 */
using System.Collections.Generic;
using System.Linq;
using WELVIZO.Commands;
using WELVIZO.Commands.CallLogFilterRelated;
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.RestApi.Model.FilterRelated;
using WELVIZO.RestApi.Model.Navigation;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.FilterRelated.Details;
using MvvmCross;
using MvvmCross.Commands;
using WELVIZO.Services.Rest;

namespace WELVIZO.ViewModels.Base.Filtering
{
    public class FilterDetailsViewModel : BaseApplicationMvxViewModel<FilterDetailsNavigationData>
    {
        /// <summary>
        /// Original data from navigation, kept so that discarding edits can rebuild the view state
        /// from it.
        /// </summary>
        private FilterDetailsData _filterDetailsResponse;

        public FilterDetailsViewModel()
        {
        }

        public string Name { get; set; }

        /// <summary>
        /// Always false; OnFilterDataUpdated raises its change notification.
        /// </summary>
        public bool HasAnythingChanged => false;

        public MvxCommand SaveFilterCommand =>
            new SaveCallLogFilterDetailsAsyncCommandBuilder(this, Mvx.IoCProvider.Resolve<IRestService>()).BuildCommand();

        public MvxCommand DiscardChangesCommand => new MvxExceptionGuardedCommand(
            () =>
            {
                RestoreOrginalData();
            });

        public MvxCommand RemoveFilterCommand =>
            new RemoveCallLogFilterAsyncCommandBuilder(this, Mvx.IoCProvider.Resolve<IRestService>()).BuildCommand();

        public Filter Filter { get; set; }
        public IEnumerable<FieldDetailsViewModel> Fields { get; set; }

        public override void Prepare(FilterDetailsNavigationData parameter)
        {
            _filterDetailsResponse = parameter.FilterDetailsData;
            Name = parameter.FilterDetailsData.FilterName;
            Filter = parameter.Filter;

            // Fields gets view models built from the response's payload, the same way
            // RestoreOrginalData rebuilds them.
            Fields = parameter.FilterDetailsData.FilterContent.Payload
                                                .Fields
                                                .Select(FieldDetailsViewModel.Build)
                                                .ToList();
           
            base.Prepare(parameter);
        }

        public void OnFilterDataUpdated()
        {
            RaisePropertyChanged(() => HasAnythingChanged);
        }

        public void RestoreOrginalData()
        {
            Name = _filterDetailsResponse.FilterName;
            Fields = _filterDetailsResponse.FilterContent.Payload.Fields.Select(FieldDetailsViewModel.Build).ToList();
            // Name and Fields are auto-properties that raise no notifications themselves, so this
            // refresh is what updates bindings after restoring.
            RaiseAllPropertiesChanged();
        }
    }
}
