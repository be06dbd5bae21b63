// Stand-in server for WELVIZO: saved filters of tickets, call-backs, knowledge and visitors.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using WELVIZO.Model.ServiceObjects;
using WELVIZO.StubServer.Data;
using static WELVIZO.StubServer.Http.Api;

namespace WELVIZO.StubServer.Routes
{
    // Each operator sees the shared filters and their own, after an "All" entry whose id is "".
    public static class FilterRoutes
    {
        // route prefix → system
        private static readonly Dictionary<string, string> Systems = new Dictionary<string, string>
        {
            ["ticket"] = "ticket",
            ["callback"] = "callback",
            ["kb"] = "knowledge",
            ["visitor"] = "visitor"
        };

        public static void Map(WebApplication app, Store store)
        {
            foreach (var (prefix, system) in Systems)
            {
                app.MapGet("/api/" + prefix + "_filters", (HttpContext context) =>
                {
                    lock (store.Sync)
                    {
                        var filters = Visible(store, system, Query(context, "operator_id") ?? Me(context).Id)
                            .Select(x => system == "visitor"
                                ? new JObject { ["id"] = x.Id, ["name"] = x.Name }
                                : new JObject { ["id"] = x.Id, ["name"] = x.Name, ["is_application_default_filter"] = x.IsApplicationDefaultFilter });
                        var all = system == "visitor"
                            ? new JObject { ["id"] = "", ["name"] = "All" }
                            : new JObject { ["id"] = "", ["name"] = "All", ["is_application_default_filter"] = true };
                        return Payload(new[] { all }.Concat(filters));
                    }
                });

                if (system == "visitor")
                {
                    continue;
                }

                // The fields an operator fills in to add a filter (name and type "textbox").
                app.MapGet("/api/" + prefix + "_filter/options", () =>
                {
                    lock (store.Sync)
                    {
                        return Ok(new JObject { ["fields"] = ToJson(store.FilterOptions.GetValueOrDefault(system) ?? new List<EditableFieldDetails>()) });
                    }
                });

                // ?name=…&content=<JSON with the filled fields: [{name, type, value}]>
                app.MapPut("/api/" + prefix + "_filter", (HttpContext context) =>
                {
                    var name = Query(context, "name");
                    if (string.IsNullOrWhiteSpace(name))
                    {
                        return Fail("A filter name is needed.");
                    }

                    var fields = ReadFields(Query(context, "content"));
                    lock (store.Sync)
                    {
                        var filter = new SavedFilter { Id = store.NextId(), System = system, OperatorId = Me(context).Id, Name = name.Trim(), Fields = fields };
                        store.Filters.Add(filter);
                        return Ok(new JObject { ["id"] = filter.Id }, "Filter " + filter.Name + " added.");
                    }
                });
            }

            // ?system=callback|knowledge|ticket
            app.MapGet("/api/filter/{filterId}", (string filterId, HttpContext context) =>
            {
                lock (store.Sync)
                {
                    var filter = Find(store, filterId, Me(context));
                    var system = Query(context, "system");
                    if (!string.IsNullOrEmpty(system) && system != filter.System)
                    {
                        throw StoreException.NotFound("Filter " + filterId + " of " + system);
                    }

                    return Ok(new JObject
                    {
                        ["filter_details"] = new JObject
                        {
                            ["filter_name"] = filter.Name,
                            ["filter_content"] = new JObject { ["status"] = "ok", ["message"] = null, ["payload"] = new JObject { ["fields"] = ToJson(filter.Fields) } }
                        }
                    });
                }
            });

            // ?system=…&name=…&content=<JSON with the filled fields>
            app.MapPost("/api/filter/{filterId}", (string filterId, HttpContext context) =>
            {
                var name = Query(context, "name");
                if (string.IsNullOrWhiteSpace(name))
                {
                    return Fail("A filter name is needed.");
                }

                var fields = ReadFields(Query(context, "content"));
                lock (store.Sync)
                {
                    var filter = Find(store, filterId, Me(context));
                    filter.Name = name.Trim();
                    filter.Fields = fields;
                    return Ok(message: "Filter " + filter.Name + " saved.");
                }
            });

            app.MapDelete("/api/filter/{filterId}", (string filterId, HttpContext context) =>
            {
                lock (store.Sync)
                {
                    var filter = Find(store, filterId, Me(context));
                    store.Filters.Remove(filter);
                    return Ok(message: "Filter " + filter.Name + " removed.");
                }
            });

            // The detail form of a ticket filter (bare TicketFilterDetailsResponse) and its update.
            app.MapGet("/api/ticket_filter/{id}", (string id, HttpContext context) =>
            {
                lock (store.Sync)
                {
                    var filter = Find(store, id, Me(context));
                    var details = (JObject)filter.Details.DeepClone();
                    details["name"] = filter.Name;
                    details["selected_tags"] ??= new JArray();
                    return Json(details);
                }
            });

            app.MapPost("/api/ticket_filter/{id}", async (string id, HttpContext context) =>
            {
                var body = await Body(context);
                lock (store.Sync)
                {
                    var filter = Find(store, id, Me(context));
                    filter.Details = body;
                    filter.Name = string.IsNullOrWhiteSpace((string)body["name"]) ? filter.Name : ((string)body["name"]).Trim();
                    return Ok(message: "Filter " + filter.Name + " saved.");
                }
            }).Bare();
        }

        // A visitor filter selects by its "current_status" field (a PersonStatus name or number).
        public static bool Selects(SavedFilter filter, VisitorEntry visitor)
        {
            var status = filter?.Fields.FirstOrDefault(x => x.Name == "current_status")?.Value;
            return string.IsNullOrEmpty(status)
                   || status == ((int)visitor.Status).ToString()
                   || string.Equals(status, visitor.Status.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        private static IEnumerable<SavedFilter> Visible(Store store, string system, string operatorId)
        {
            return store.Filters.Where(x => x.System == system && (x.OperatorId == null || x.OperatorId == operatorId));
        }

        private static SavedFilter Find(Store store, string id, OperatorAccount me)
        {
            return store.Filters.FirstOrDefault(x => x.Id == id && (x.OperatorId == null || x.OperatorId == me.Id))
                   ?? throw StoreException.NotFound("Filter " + id);
        }

        // The content is the app's JSON of the filled fields: an array, or an object holding one.
        private static List<EditableFieldDetails> ReadFields(string content)
        {
            var token = string.IsNullOrWhiteSpace(content) ? new JArray() : JToken.Parse(content);
            var array = token as JArray ?? (token as JObject)?.Properties().Select(x => x.Value).OfType<JArray>().FirstOrDefault() ?? new JArray();
            return array.OfType<JObject>().Select(x => new EditableFieldDetails
            {
                Name = (string)x.GetValue("name", StringComparison.OrdinalIgnoreCase),
                Type = (string)x.GetValue("type", StringComparison.OrdinalIgnoreCase) ?? "textbox",
                Value = (string)x.GetValue("value", StringComparison.OrdinalIgnoreCase)
            }).ToList();
        }
    }
}
