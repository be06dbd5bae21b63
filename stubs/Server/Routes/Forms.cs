// Stand-in server for WELVIZO: form windows (ticket and callback forms) and reading a submitted form.
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using WELVIZO.Model.ServiceObjects;
using WELVIZO.StubServer.Data;
using static WELVIZO.StubServer.Http.Api;

namespace WELVIZO.StubServer.Routes
{
    // A submitted form is a dictionary keyed "fld_{order}_{fieldId}_{crmId}" (uploads add
    // "filedata_…" with the attachment id). The server gives a meaning to a few CRM ids:
    // 1 name, 2 e-mail, 3 subject, 4 problem / message, 36 phone number.
    public static class Forms
    {
        public const long NameCrm = 1;
        public const long EmailCrm = 2;
        public const long SubjectCrm = 3;
        public const long ProblemCrm = 4;
        public const long PhoneCrm = 36;

        public static void Map(WebApplication app, Store store)
        {
            foreach (var system in new[] { "ticket", "callback" })
            {
                app.MapGet("/api/" + system + "/windows", () =>
                {
                    lock (store.Sync)
                    {
                        return Ok(store.FormWindows.Where(x => x.System == system)
                            .Select(x => new JObject { ["window_id"] = x.WindowId, ["name"] = x.Name }));
                    }
                });
            }

            // viewId 0 (no window chosen yet) gives the first window of the system.
            app.MapGet("/api/{system}/window/{viewId}", (string system, string viewId) =>
            {
                lock (store.Sync)
                {
                    return Ok(Window(store, system, viewId).Fields.OrderBy(x => x.FieldOrder).ToList());
                }
            });
        }

        public static FormWindow Window(Store store, string system, string viewId)
        {
            var windows = store.FormWindows.Where(x => x.System == system).ToList();
            var window = string.IsNullOrEmpty(viewId) || viewId == "0"
                ? windows.FirstOrDefault()
                : windows.FirstOrDefault(x => x.WindowId.ToString() == viewId);
            return window ?? throw StoreException.NotFound("Form window " + viewId + " of " + system);
        }

        // The filled fields of the window, in order; a required field left empty or a choice that
        // is not one of the field's options is refused.
        public static List<(FormWindowField Field, string Value)> Read(FormWindow window, JObject fields)
        {
            var filled = new List<(FormWindowField, string)>();
            foreach (var field in window.Fields.OrderBy(x => x.FieldOrder))
            {
                var value = (string)fields?[field.GetFieldId()] ?? "";
                if (value.Trim().Length == 0)
                {
                    if (field.FieldRequired)
                    {
                        throw new StoreException(field.FieldLabel + " is required.");
                    }

                    continue;
                }

                if (field.IsDropDown && field.Options?.Length > 0 && field.Options.All(x => x.Value != value))
                {
                    throw new StoreException(field.FieldLabel + ": \"" + value + "\" is not one of the choices.");
                }

                filled.Add((field, value));
            }

            return filled;
        }

        public static string ValueOf(List<(FormWindowField Field, string Value)> filled, long crmId)
        {
            return filled.Where(x => x.Field.CrmFieldId == crmId).Select(x => x.Value).FirstOrDefault();
        }

        // The label of the chosen option of the first field of a type (14 category, 15 priority,
        // 13 country), or the value itself.
        public static string ChoiceOf(List<(FormWindowField Field, string Value)> filled, long fieldType)
        {
            return filled.Where(x => x.Field.FieldTypeId == fieldType)
                .Select(x => x.Field.Options?.FirstOrDefault(o => o.Value == x.Value)?.Label ?? x.Value)
                .FirstOrDefault();
        }
    }
}
