/*
 * Builds an add-filter form from server field settings, placing a synthetic "Filter name" textbox
 * first. A change to any field re-raises CanSubmitData. On submit the name is taken from the first
 * field, the remaining fields are serialized to JSON, and both go to the subclass's
 * ExecuteSubmitRequest. Prepare must run before CanSubmitData or submission, because Fields is
 * unset until then.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WELVIZO.Commands.FilterRelated;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.ServiceObjects;
using WELVIZO.Model.ServiceObjects.FieldDetails;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Model.ApiResponses;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.FilterRelated.Details;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Newtonsoft.Json;

namespace WELVIZO.ViewModels.Base.Filtering
{
    public abstract class AddFilterViewModel : BaseApplicationMvxViewModel<FilterSettingsResponse>
    {
        protected readonly IRestService RestService;

        public AddFilterViewModel(IRestService restService)
        {
            RestService = restService;
        }

        public override void Prepare(FilterSettingsResponse parameter)
        {
            var fields = parameter.Payload.Fields.Select(FieldDetailsViewModel.Build).ToList();
            // The name field must stay at index 0: CanSubmitData and SendSubmitRequestToApi both
            // treat the first field as the name and Skip(1) for the rest.
            fields.Insert(0, FieldDetailsViewModel.Build(new EditableFieldDetails()
            {
                Name = "Filter name",
                Type = "textbox"
            }));
            Fields = fields;

            foreach (var field in Fields)
            {
                // Every field's change notification re-raises CanSubmitData, so the submit state
                // follows any field edit.
                field.PropertyChanged += Field_PropertyChanged;
            }

            base.Prepare(parameter);
        }

        private void Field_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(() => CanSubmitData);
        }

        public bool CanSubmitData
        {
            get
            {
                // Example: a valid name with one of three other fields valid gives true; a valid
                // name with none valid, or an invalid name, gives false.
                if (Fields.First().HasValidatedWithSuccess)
                {
                    return Fields.Skip(1).Any(x => x.HasValidatedWithSuccess);
                }

                return false;
            }
        }

        public IEnumerable<FieldDetailsViewModel> Fields { get; private set; }

        /// <summary>
        /// Each read builds a new command instance.
        /// </summary>
        public MvxCommand SubmitCommand =>
            new AddFilterAsyncCommandBuilder(this).BuildCommand();

        public Task<Response<ApiResponseWithStatus>> SendSubmitRequestToApi()
        {
            var filterName = Fields.First().Value;
            // The name field is excluded here, so the JSON payload holds only the real filter
            // fields.
            var fields = Fields.Skip(1).Select(x => x.GetFilledFieldDetails()).ToList();

            var content = JsonConvert.SerializeObject(new FilledFieldDetailsPayload()
            {
                FieldDetails = fields
            });

            return ExecuteSubmitRequest(filterName, content);
        }

        /// <summary>
        /// Subclasses send the name and JSON content to their specific endpoint.
        /// </summary>
        protected abstract Task<Response<ApiResponseWithStatus>> ExecuteSubmitRequest(string filterName, string filterContent);
    }
}
