// Stand-in server for WELVIZO: call-backs (list, search, details, create, accept, assign, notes, tags, delete).
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.Model.ServiceObjects.ResponseResults;
using WELVIZO.StubServer.Data;
using static WELVIZO.StubServer.Http.Api;

namespace WELVIZO.StubServer.Routes
{
    public static class CallbackRoutes
    {
        public static void Map(WebApplication app, Store store)
        {
            // Newest first, paged by start_index and count.
            app.MapGet("/api/callbacks", (HttpContext context) => List(store, context, null));

            // search_term matches title, subtitle or any detail value.
            app.MapGet("/api/callback/search", (HttpContext context) => List(store, context, Query(context, "search_term") ?? ""));

            app.MapGet("/api/callback/{id}", (string id) =>
            {
                lock (store.Sync)
                {
                    return Ok(Get(store, id));
                }
            });

            app.MapPost("/api/callback/{id}/accept", (string id, HttpContext context) =>
            {
                lock (store.Sync)
                {
                    var callback = OpenCallback(store, id);
                    Assign(callback, Me(context), null);
                    History(callback, "Accepted", Me(context));
                    return Ok(message: "Callback #" + id + " accepted.");
                }
            });

            foreach (var action in new[] { "assign", "reassign" })
            {
                // {"operator_id", "dept"}
                app.MapPost("/api/callback/{id}/" + action, async (string id, HttpContext context) =>
                {
                    var body = await Body(context);
                    lock (store.Sync)
                    {
                        var callback = OpenCallback(store, id);
                        var account = OperatorRoutes.Operator(store, (string)body["operator_id"]);
                        Assign(callback, account, store.FindDepartment((string)body["dept"]));
                        History(callback, "Assigned to " + account.Agent.Fullname, Me(context));
                        return Ok(message: "Callback #" + id + " assigned to " + account.Agent.Fullname + ".");
                    }
                });
            }

            // {"note_content", "operator_id", "duration" (seconds), "comment_type": "closed" resolves}
            app.MapPost("/api/callback/{id}/comment", async (string id, HttpContext context) =>
            {
                var body = await Body(context);
                lock (store.Sync)
                {
                    var callback = OpenCallback(store, id);
                    var author = store.FindOperator((string)body["operator_id"]) ?? Me(context);
                    var text = (string)body["note_content"];
                    if (string.IsNullOrWhiteSpace(text))
                    {
                        return Fail("A note is needed.");
                    }

                    callback.Notes = callback.Notes.Append(new CallLogNote
                    {
                        CommentBody = text,
                        Date = DateTime.UtcNow,
                        Name = author.Agent.Fullname,
                        DurationInSeconds = (int?)body["duration"] ?? 0
                    }).ToList();
                    var resolve = (string)body["comment_type"] == "closed";
                    if (resolve)
                    {
                        callback.Status = CallLogStatus.Closed;
                    }

                    History(callback, resolve ? "Resolved" : "Note added", author);
                    return Ok(message: resolve ? "Callback #" + id + " resolved." : "Note added.");
                }
            });

            // The notes come as a JSON body or as the query parameter "notes".
            app.MapDelete("/api/callback/{id}", async (string id, HttpContext context) =>
            {
                var body = await Body(context);
                lock (store.Sync)
                {
                    var callback = Get(store, id);
                    store.Callbacks.Remove(callback);
                    return Ok(new JObject { ["notes"] = BodyOrQuery(body, context, "notes") }, "Callback #" + id + " deleted.");
                }
            }).Bare();

            app.MapPost("/api/callback/{id}/tag", async (string id, HttpContext context) =>
            {
                var body = await Body(context);
                lock (store.Sync)
                {
                    var callback = Get(store, id);
                    callback.Tags = TicketRoutes.ChangeTags(store, callback.Tags, body);
                    return Ok(callback.Tags);
                }
            }).Bare();

            // SubmitNewCallRequest: fields of the form window view_id, dept, tag_ids, call_status,
            // assigned_operator_id, duration_in_secs. Every filled field becomes a call detail.
            app.MapPut("/api/callback", async (HttpContext context) =>
            {
                var body = await Body(context);
                lock (store.Sync)
                {
                    var filled = Forms.Read(Forms.Window(store, "callback", (string)body["view_id"]), body["fields"] as JObject);
                    var department = store.FindDepartment((string)body["dept"]) ?? throw new StoreException("Choose a department.");
                    var phone = Forms.ValueOf(filled, Forms.PhoneCrm);
                    var callback = new CallLogDetailsResponse
                    {
                        Id = store.NextId(),
                        DepartmentId = department.Id,
                        DepartmentName = department.Name,
                        Title = Forms.ValueOf(filled, Forms.NameCrm) ?? phone ?? "Callback",
                        Subtitle = phone ?? Forms.ValueOf(filled, Forms.EmailCrm) ?? "",
                        CountryCode = filled.Where(x => x.Field.FieldTypeId == 13).Select(x => x.Value).FirstOrDefault() ?? "",
                        Timestamp = DateTime.UtcNow,
                        Tags = (body["tag_ids"] as JArray)?.Select(x => (string)x).ToList() ?? new List<string>(),
                        CallDetails = filled.Where(x => !x.Field.IsFileUpload).Select(x => new CallLogDetailProperty
                        {
                            CrmId = x.Field.CrmFieldId.ToString(),
                            Name = x.Field.FieldLabel,
                            Value = x.Field.Options?.FirstOrDefault(o => o.Value == x.Value)?.Label ?? x.Value
                        }).ToList(),
                        Notes = new List<CallLogNote>(),
                        CallHistory = new List<CallLogHistory>()
                    };
                    var assignee = (string)body["assigned_operator_id"];
                    if (!string.IsNullOrEmpty(assignee))
                    {
                        Assign(callback, OperatorRoutes.Operator(store, assignee), department);
                    }

                    if (body["call_status"] != null && body["call_status"].Type != JTokenType.Null)
                    {
                        callback.Status = body["call_status"].ToObject<CallLogStatus>();
                    }

                    History(callback, "Created", Me(context));
                    store.Callbacks.Add(callback);
                    return Ok(new JObject { ["call_id"] = callback.Id }, "Callback <b>###callid###</b> has been created.<br>");
                }
            });
        }

        private static IResult List(Store store, HttpContext context, string search)
        {
            lock (store.Sync)
            {
                var callbacks = store.Callbacks.Where(x => search == null || Matches(x, search))
                    .OrderByDescending(x => x.Timestamp)
                    .Skip(Math.Max(0, QueryInt(context, "start_index", 0)))
                    .Take(Math.Max(0, QueryInt(context, "count", 15)))
                    .Select(x => x.BuildCallLog())
                    .ToList();
                return Ok(new JObject { ["call_logs"] = ToJson(callbacks) });
            }
        }

        private static bool Matches(CallLogDetailsResponse callback, string search)
        {
            return new[] { callback.Title, callback.Subtitle }.Concat(callback.CallDetails.Select(x => x.Value))
                .Any(x => x != null && x.Contains(search, StringComparison.OrdinalIgnoreCase));
        }

        private static void Assign(CallLogDetailsResponse callback, OperatorAccount account, DepartmentEntry department)
        {
            callback.AssignedOperatorId = int.Parse(account.Id);
            callback.AssignedOperatorName = account.Agent.Fullname;
            callback.Status = CallLogStatus.Assigned;
            if (department != null)
            {
                callback.DepartmentId = department.Id;
                callback.DepartmentName = department.Name;
            }
        }

        private static void History(CallLogDetailsResponse callback, string action, OperatorAccount by)
        {
            callback.CallHistory = callback.CallHistory.Append(new CallLogHistory { Action = action, Name = by.Agent.Fullname, Date = DateTime.UtcNow }).ToList();
        }

        private static CallLogDetailsResponse Get(Store store, string id)
        {
            return store.FindCallback(id) ?? throw StoreException.NotFound("Callback " + id);
        }

        private static CallLogDetailsResponse OpenCallback(Store store, string id)
        {
            var callback = Get(store, id);
            return callback.Status == CallLogStatus.Closed ? throw new StoreException("Callback #" + id + " is closed.") : callback;
        }
    }
}
