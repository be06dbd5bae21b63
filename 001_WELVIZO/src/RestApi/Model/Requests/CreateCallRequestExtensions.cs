/*
 * Builds the request for submitting a new call log from the add-call screen's form. Form items
 * from every group are flattened into one sequence. Items that are real fields become a map from
 * field id to value. A set of special fields with fixed ids supplies the department, view, tags,
 * status, assigned operator and duration.
 */
using WELVIZO.Model.AddForm;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.RestApi.Model.Requests;
using WELVIZO.ViewModels.CallLogs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WELVIZO.RestApi.Model.Requests
{
    public static class CreateCallRequestExtensions
    {
        public static SubmitNewCallRequest CreateCallRequest(this AddNewCallLogViewModel viewModel)
        {
            var formFields = viewModel.FormFields.SelectMany(x => x.Items.Cast<IFormField>());
            // ToDictionary throws if two field items share a FormId, and values may be null here.
            var payload = formFields.Where(x => !x.IsFormNotFieldParameter).ToDictionary(x => x.FormId, x => x.FormValue);

            // Dept and View are read without null-conditional access, so the form must contain
            // both or a NullReferenceException is thrown.
            var deptPayload = formFields.FirstOrDefault(x => x.FormId == ((int)SpecialFormFieldId.Dept).ToString()).FormValue;
            var viewId = formFields.FirstOrDefault(x => x.FormId == ((int)SpecialFormFieldId.View).ToString()).FormValue;
            var tagIds = formFields.FirstOrDefault(x => x.FormId == ((int)SpecialFormFieldId.Tags).ToString())?.FormValue;
            var callStatus = formFields.FirstOrDefault(x => x.FormId == ((int)SpecialFormFieldId.CallStatus).ToString())?.FormValue;
            var assignedOperator = formFields.FirstOrDefault(x => x.FormId == ((int)SpecialFormFieldId.AssignOperator).ToString())?.FormValue;
            var duration = formFields.FirstOrDefault(x => x.FormId == ((int)SpecialFormFieldId.Duration).ToString())?.FormValue;

            CallLogStatus? status = null;
            if (!string.IsNullOrEmpty(callStatus))
            {
                // Enum.Parse accepts a member name or its number as text and throws on anything
                // else.
                status = Enum.Parse<CallLogStatus>(callStatus);
            }

            // Tags arrive as one form value holding a JSON array of ids, for example ["3","7"]. An
            // empty value gives null tags.
            return new SubmitNewCallRequest
            {
                Fields = payload,
                Dept = deptPayload,
                ViewId = viewId,
                TagIds = string.IsNullOrEmpty(tagIds) ? null : JsonConvert.DeserializeObject<IEnumerable<string>>(tagIds),
                CallStatus = status,
                AssignedOperatorId = assignedOperator,
                DurationInSecs = duration
            };
        }
    }
}
