/*
 * Builds the request for submitting a new ticket from the add-ticket screen's form. Form items
 * from every group are flattened, and real fields go into a field-id-to-value map where null
 * values become empty strings. Each selected file upload adds its own value and, under a second
 * id, its attachment id. Special fields with fixed ids supply the department, view, privacy,
 * status, tags and assigned operator.
 */
using WELVIZO.Model.AddForm;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.RestApi.Model.Requests;
using WELVIZO.ViewModels.Tickets;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WELVIZO.RestApi.Model.Requests
{
    public static class CreateTicketRequestExtensions
    {
        public static SubmitNewTicketRequest CreateTicketRequest(this AddNewTicketViewModel viewModel)
        {
            var formFields = viewModel.FormFields.SelectMany(x => x.Items.Cast<IFormField>());
            var payload = formFields.Where(x => !x.IsFormNotFieldParameter).ToDictionary(x => x.FormId, x => x.FormValue ?? string.Empty);

            var selectedFileUploadForms = formFields.Where(x => x is FileUploadForm)
                .Cast<FileUploadForm>()
                .Where(x => x.IsSelected)
                .ToList();

            // Dictionary.Add throws on a duplicate key. An upload whose FormId or FileDataFormId
            // is already in the map, such as an upload item not flagged IsFormNotFieldParameter,
            // fails here.
            foreach (var filedata in selectedFileUploadForms)
            {
                payload.Add(filedata.FormId, filedata.FormValue);
                payload.Add(filedata.FileDataFormId, filedata.AttachmentId);
            }

            // Dept and View have no null-conditional access, so both must be in the form or a
            // NullReferenceException is thrown.
            var deptPayload = formFields.FirstOrDefault(x => x.FormId == ((int)SpecialFormFieldId.Dept).ToString()).FormValue;
            var viewId = formFields.FirstOrDefault(x => x.FormId == ((int)SpecialFormFieldId.View).ToString()).FormValue;
            var @private = formFields.FirstOrDefault(x => x.FormId == ((int)SpecialFormFieldId.Private).ToString())?.FormValue;
            var ticketStatus = formFields.FirstOrDefault(x => x.FormId == ((int)SpecialFormFieldId.Status).ToString())?.FormValue;
            var tagIds = formFields.FirstOrDefault(x => x.FormId == ((int)SpecialFormFieldId.Tags).ToString())?.FormValue;
            var assignedOperator = formFields.FirstOrDefault(x => x.FormId == ((int)SpecialFormFieldId.AssignOperator).ToString())?.FormValue;

            bool? privateBool = null;
            if (!string.IsNullOrEmpty(@private))
            {
                // bool.Parse accepts only "true" or "false" in any letter case, ignoring
                // surrounding whitespace, and throws otherwise.
                privateBool = bool.Parse(@private);
            }

            TicketStatus? status = null;
            if (!string.IsNullOrEmpty(ticketStatus))
            {
                status = Enum.Parse<TicketStatus>(ticketStatus);
            }

            // IsPrivate is sent as text. A null bool? prints as an empty string, so the value is
            // "true", "false", or "" when the form gives no privacy value.
            return new SubmitNewTicketRequest
            {
                Fields = payload,
                Dept = deptPayload,
                ViewId = viewId,
                IsPrivate = privateBool.ToString().ToLower(),
                TagIds = string.IsNullOrEmpty(tagIds) ? null : JsonConvert.DeserializeObject<IEnumerable<string>>(tagIds),
                TicketStatus = status,
                AssignedOperatorId = assignedOperator
            };
        }
    }
}
