// Stand-in server for WELVIZO: tickets (list, search, details, create, accept, assign, comment, tags, delete, knowledge base).
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using WELVIZO.Model.ServiceObjects;
using WELVIZO.Model.ServiceObjects.DepartamentRelated;
using WELVIZO.Model.ServiceObjects.Knowledge;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.StubServer.Data;
using static WELVIZO.StubServer.Http.Api;

namespace WELVIZO.StubServer.Routes
{
    public static class TicketRoutes
    {
        public static void Map(WebApplication app, Store store)
        {
            // Newest first, paged by start_index and count.
            app.MapGet("/api/tickets", (HttpContext context) => List(store, context, null));

            // search_term matches subject, problem, visitor name or e-mail.
            app.MapGet("/api/ticket/search", (HttpContext context) => List(store, context, Query(context, "search_term") ?? ""));

            app.MapGet("/api/ticket/{ticketId}", (string ticketId) =>
            {
                lock (store.Sync)
                {
                    return Ok(Get(store, ticketId));
                }
            });

            app.MapPost("/api/ticket/{ticketId}/accept", (string ticketId, HttpContext context) =>
            {
                lock (store.Sync)
                {
                    var ticket = OpenTicket(store, ticketId);
                    Assign(ticket, Me(context), ticket.DepartmentId);
                    ticket.TicketStatus = TicketStatus.Working;
                    return Ok(new JObject { ["message"] = "Ticket #" + ticket.Id + " accepted." }, "Ticket accepted.");
                }
            });

            foreach (var action in new[] { "assign", "reassign" })
            {
                app.MapPost("/api/ticket/{ticketId}/" + action, async (string ticketId, HttpContext context) =>
                {
                    var body = await Body(context);
                    lock (store.Sync)
                    {
                        var ticket = OpenTicket(store, ticketId);
                        var account = OperatorRoutes.Operator(store, (string)body["operator_id"]);
                        Assign(ticket, account, (string)body["department_id"] ?? ticket.DepartmentId);
                        return Ok(message: "Ticket #" + ticket.Id + " assigned to " + account.Agent.Fullname + ".");
                    }
                });
            }

            // comment_type "closed" resolves the ticket with the comment.
            app.MapPost("/api/ticket/{id}/comment", async (string id, HttpContext context) =>
            {
                var body = await Body(context);
                lock (store.Sync)
                {
                    var ticket = OpenTicket(store, id);
                    var text = (string)body["message"];
                    if (string.IsNullOrWhiteSpace(text))
                    {
                        return Fail("A message is needed.");
                    }

                    ticket.Comments = ticket.Comments.Append(new Comment
                    {
                        Id = store.NextId(),
                        CreatedBy = Me(context).Agent.Fullname,
                        Timestamp = DateTime.UtcNow,
                        Text = text
                    }).ToList();
                    ticket.ActionDate = DateTime.UtcNow;
                    var resolve = (string)body["comment_type"] == "closed";
                    if (resolve)
                    {
                        ticket.TicketStatus = TicketStatus.Closed;
                    }

                    return Ok(message: resolve ? "Ticket #" + ticket.Id + " resolved." : "Comment added.");
                }
            });

            // {"tag_id", "action": "add" | "delete"}
            app.MapPost("/api/ticket/{id}/tag", async (string id, HttpContext context) =>
            {
                var body = await Body(context);
                lock (store.Sync)
                {
                    var ticket = Get(store, id);
                    ticket.Tags = ChangeTags(store, ticket.Tags, body);
                    return Ok(ticket.Tags);
                }
            }).Bare();

            app.MapDelete("/api/ticket/{ticketId}", (string ticketId) =>
            {
                lock (store.Sync)
                {
                    store.Tickets.Remove(Get(store, ticketId));
                    return Ok(message: "Ticket #" + ticketId + " deleted.");
                }
            });

            // Adds the ticket to the knowledge base as an article.
            app.MapPost("/api/ticket/{ticketId}/acknowledge", (string ticketId, HttpContext context) =>
            {
                lock (store.Sync)
                {
                    var ticket = Get(store, ticketId);
                    if (ticket.IsAddedToKnowledge)
                    {
                        return Fail("Ticket #" + ticket.Id + " is already in the knowledge base.");
                    }

                    var id = store.NextId();
                    store.Articles.Add(new KnowledgeItem
                    {
                        Id = long.Parse(id),
                        Title = ticket.Subject,
                        Question = ticket.Problem,
                        Answer = ticket.Comments.LastOrDefault()?.Text ?? ticket.Problem,
                        Link = BaseUrl(context) + "kb/" + id
                    });
                    ticket.IsAddedToKnowledge = true;
                    ticket.IsAcknowledged = true;
                    return Ok(message: "Ticket #" + ticket.Id + " added to the knowledge base.");
                }
            });

            app.MapGet("/api/ticket/priorities", () => Choices(store, 15));
            app.MapGet("/api/ticket/categories", () => Choices(store, 14));

            // ?operator_id=…&watch=true|false
            app.MapPost("/api/ticket/{ticketId}", (string ticketId, HttpContext context) =>
            {
                lock (store.Sync)
                {
                    var ticket = Get(store, ticketId);
                    var account = OperatorRoutes.Operator(store, Query(context, "operator_id"));
                    var watchers = ticket.Watchers.Where(x => x.Id != account.Id).ToList();
                    if (string.Equals(Query(context, "watch"), "true", StringComparison.OrdinalIgnoreCase))
                    {
                        watchers.Add(account.Agent);
                    }

                    ticket.Watchers = watchers;
                    return Ok(message: "Watchers updated.");
                }
            }).Bare();

            // SubmitNewTicketRequest: fields of the form window view_id, dept, is_private, tag_ids,
            // ticket_status, assigned_operator_id.
            app.MapPut("/api/ticket", async (HttpContext context) =>
            {
                var body = await Body(context);
                lock (store.Sync)
                {
                    var filled = Forms.Read(Forms.Window(store, "ticket", (string)body["view_id"]), body["fields"] as JObject);
                    var ticket = Create(store, Me(context), (string)body["dept"],
                        Forms.ValueOf(filled, Forms.SubjectCrm) ?? filled.Select(x => x.Value).FirstOrDefault(),
                        Forms.ValueOf(filled, Forms.ProblemCrm),
                        Forms.ValueOf(filled, Forms.NameCrm),
                        Forms.ValueOf(filled, Forms.EmailCrm),
                        (string)body["assigned_operator_id"]);
                    ticket.Category = Forms.ChoiceOf(filled, 14);
                    ticket.Priority = Forms.ChoiceOf(filled, 15);
                    ticket.IsPrivateTicket = (string)body["is_private"] == "true";
                    ticket.TicketStatus = body["ticket_status"]?.Type == JTokenType.Null || body["ticket_status"] == null
                        ? TicketStatus.Open
                        : body["ticket_status"].ToObject<TicketStatus>();
                    ticket.Tags = (body["tag_ids"] as JArray)?.Select(x => (string)x).ToList() ?? new List<string>();
                    return Ok(new JObject { ["ticket_id"] = ticket.Id.ToString() }, "Ticket <b>###ticketid###</b> has been created.");
                }
            });

            MapLegacy(app, store);
        }

        // The older ticket interface (/Ticket): form details, create and edit with bare answers.
        private static void MapLegacy(WebApplication app, Store store)
        {
            app.MapGet("/Ticket/AddDetails", () =>
            {
                lock (store.Sync)
                {
                    var window = Forms.Window(store, "ticket", null);
                    return Json(new JObject
                    {
                        ["AvailableDepartments"] = ToJson(store.Departments.Select(x => new Department { Id = x.Id, Name = x.Name, Description = x.Description, Email = x.Email })),
                        ["FormSettings"] = ToJson(store.FormWindows.Where(x => x.System == "ticket").Select(x => new JObject { ["window_id"] = x.WindowId, ["name"] = x.Name })),
                        ["FormWindowFields"] = ToJson(window.Fields),
                        ["CurrentViewId"] = window.WindowId
                    });
                }
            });

            app.MapPut("/Ticket", async (HttpContext context) =>
            {
                var body = await Body(context);
                lock (store.Sync)
                {
                    if (string.IsNullOrWhiteSpace((string)body["Subject"]))
                    {
                        return Fail("A subject is needed.");
                    }

                    var ticket = Create(store, Me(context), store.Departments.FirstOrDefault()?.Id, (string)body["Subject"], (string)body["Problem"],
                        (string)body["Name"], (string)body["Mail"], (string)(body["ticketAssignedTo"] as JObject)?["Id"]);
                    ticket.Category = (string)(body["ticketCategory"] as JObject)?["Value"];
                    ticket.Priority = (string)(body["ticketPriority"] as JObject)?["Value"];
                    return Json(new JObject { ["ticket_id"] = ticket.Id.ToString(), ["message"] = "Ticket #" + ticket.Id + " has been created." });
                }
            });

            app.MapPost("/Ticket", async (HttpContext context) =>
            {
                var body = await Body(context);
                lock (store.Sync)
                {
                    var ticket = Get(store, (string)body["Id"]);
                    ticket.Subject = (string)body["Subject"] ?? ticket.Subject;
                    ticket.Problem = (string)body["Problem"] ?? ticket.Problem;
                    ticket.ActionDate = DateTime.UtcNow;
                    return Results.Ok();
                }
            }).Bare();
        }

        private static IResult List(Store store, HttpContext context, string search)
        {
            lock (store.Sync)
            {
                var tickets = store.Tickets.Where(x => search == null || Matches(x, search))
                    .OrderByDescending(x => x.Id)
                    .Skip(Math.Max(0, QueryInt(context, "start_index", 0)))
                    .Take(Math.Max(0, QueryInt(context, "count", 20)))
                    .Select(Ticket.FromDetails)
                    .ToList();
                return Ok(new JObject { ["tickets"] = ToJson(tickets) });
            }
        }

        private static bool Matches(TicketDetails ticket, string search)
        {
            return new[] { ticket.Subject, ticket.Problem, ticket.VisitorName, ticket.VisitorEmail }
                .Any(x => x != null && x.Contains(search, StringComparison.OrdinalIgnoreCase));
        }

        private static TicketDetails Create(Store store, OperatorAccount creator, string departmentId, string subject, string problem,
            string visitorName, string visitorEmail, string assignedOperatorId)
        {
            var department = store.FindDepartment(departmentId) ?? throw new StoreException("Choose a department.");
            var now = DateTime.UtcNow;
            var ticket = new TicketDetails
            {
                Id = long.Parse(store.NextId()),
                Subject = string.IsNullOrWhiteSpace(subject) ? "(no subject)" : subject,
                Problem = problem ?? "",
                DepartmentId = department.Id,
                CreatedBy = creator.Agent.Fullname,
                VisitorName = visitorName ?? "",
                VisitorEmail = visitorEmail ?? "",
                CreationTime = now,
                ActionDate = now,
                SpamScore = "0",
                Comments = new List<Comment>(),
                Watchers = new List<WELVIZO.Model.ServiceObjects.People.Agent>()
            };
            if (!string.IsNullOrEmpty(assignedOperatorId))
            {
                Assign(ticket, OperatorRoutes.Operator(store, assignedOperatorId), department.Id);
            }

            store.Tickets.Add(ticket);
            return ticket;
        }

        private static void Assign(TicketDetails ticket, OperatorAccount account, string departmentId)
        {
            ticket.AssignedToId = int.Parse(account.Id);
            ticket.AssignedToName = account.Agent.Fullname;
            ticket.OperatorName = account.Agent.Fullname;
            ticket.DepartmentId = departmentId;
            ticket.ActionDate = DateTime.UtcNow;
        }

        // Tag ids must be tags of some department.
        public static List<string> ChangeTags(Store store, IEnumerable<string> tags, JObject body)
        {
            var tagId = (string)body["tag_id"];
            if (store.Departments.SelectMany(x => x.Tags).All(x => x.Id != tagId))
            {
                throw StoreException.NotFound("Tag " + tagId);
            }

            var changed = tags.Where(x => x != tagId).ToList();
            if ((string)body["action"] == "add")
            {
                changed.Add(tagId);
            }

            return changed;
        }

        private static IResult Choices(Store store, long fieldType)
        {
            lock (store.Sync)
            {
                return Ok(store.FormWindows.Where(x => x.System == "ticket").SelectMany(x => x.Fields)
                    .Where(x => x.FieldTypeId == fieldType).SelectMany(x => x.Options ?? Array.Empty<FormWindowOption>())
                    .GroupBy(x => x.Value).Select(x => new JObject { ["Id"] = x.Key, ["Value"] = x.First().Label }));
            }
        }

        private static TicketDetails Get(Store store, string id)
        {
            return store.FindTicket(id) ?? throw StoreException.NotFound("Ticket " + id);
        }

        private static TicketDetails OpenTicket(Store store, string id)
        {
            var ticket = Get(store, id);
            return ticket.TicketStatus == TicketStatus.Closed ? throw new StoreException("Ticket #" + id + " is closed.") : ticket;
        }
    }
}
