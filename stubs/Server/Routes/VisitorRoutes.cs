// Stand-in server for WELVIZO: website visitors (list by filter, details, history, navigation, notes).
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Model.ServiceObjects.Visitor;
using WELVIZO.StubServer.Data;
using static WELVIZO.StubServer.Http.Api;

namespace WELVIZO.StubServer.Routes
{
    public static class VisitorRoutes
    {
        public static void Map(WebApplication app, Store store)
        {
            // filter_id "" = all visitors.
            app.MapGet("/api/visitors", (HttpContext context) =>
            {
                lock (store.Sync)
                {
                    var filterId = Query(context, "filter_id");
                    var filter = string.IsNullOrEmpty(filterId)
                        ? null
                        : store.Filters.FirstOrDefault(x => x.Id == filterId && x.System == "visitor") ?? throw StoreException.NotFound("Visitor filter " + filterId);
                    return Payload(new JObject
                    {
                        ["visitors"] = ToJson(store.Visitors.Where(x => FilterRoutes.Selects(filter, x)).Select(x => new PageVisitor
                        {
                            Id = x.Id,
                            FullName = x.FullName,
                            CurrentPage = x.CurrentPage,
                            ChatSessionId = x.ChatSessionId,
                            ChatOperatorId = string.IsNullOrEmpty(x.ChatSessionId) ? "" : store.FindChat(x.ChatSessionId).OperatorId,
                            ChatState = store.Chat.StateOf(x),
                            CurrentStatus = x.Status
                        }).ToList())
                    });
                }
            });

            // Name/value pairs; "chat details" only while the visitor is in a chat.
            app.MapGet("/api/visitor/{id}", (string id) =>
            {
                lock (store.Sync)
                {
                    var visitor = Get(store, id);
                    var details = new JArray
                    {
                        Detail("id", visitor.Id),
                        Detail("full_name", visitor.FullName),
                        Detail("email", visitor.Email),
                        Detail("current_status", (int)visitor.Status),
                        Detail("current_page", visitor.CurrentPage),
                        Detail("hostname", visitor.HostName),
                        Detail("image_url", visitor.ImageUrl),
                        Detail("ip_address", visitor.IpAddress),
                        Detail("country name", visitor.Country)
                    };
                    var chat = string.IsNullOrEmpty(visitor.ChatSessionId) ? null : store.FindChat(visitor.ChatSessionId);
                    if (chat != null)
                    {
                        var state = store.Chat.StateOf(visitor);
                        details.Add(Detail("chat details", new JArray(new JObject
                        {
                            ["operator_id"] = int.Parse(chat.OperatorId),
                            ["chat_state"] = state.ToString(),
                            ["chat_session_id"] = chat.Id,
                            ["chat_state_id"] = (int)state
                        })));
                    }

                    return Payload(new JObject
                    {
                        ["data"] = new JObject { ["details"] = details, ["notes"] = ToJson(visitor.Notes.OrderByDescending(x => x.Date).ToList()) }
                    });
                }
            });

            // Past (closed) chats and the visitor's call-backs.
            app.MapGet("/api/visitor/{id}/call_history", (string id) =>
            {
                lock (store.Sync)
                {
                    var visitor = Get(store, id);
                    return Payload(new JObject
                    {
                        ["chat_history"] = ToJson(store.ChatSessions.Where(x => x.VisitorId == visitor.Id && x.IsClosed && x.Messages.Count > 0)
                            .Select(x => new JObject { ["chat_id"] = x.Id, ["last_message_date"] = x.Messages.Max(m => m.CreatedTime) })),
                        ["calls"] = ToJson(visitor.CallbackIds.Select(store.FindCallback).Where(x => x != null)
                            .Select(x => new JObject { ["Id"] = x.Id, ["created_time"] = x.Timestamp }))
                    });
                }
            });

            app.MapGet("/api/visitor/{id}/nav_history", (string id) =>
            {
                lock (store.Sync)
                {
                    return Payload(Get(store, id).Navigation.OrderByDescending(x => x.Date).ToList());
                }
            });

            // {"chat_note"}
            app.MapPut("/api/visitor/{id}/note", async (string id, HttpContext context) =>
            {
                var text = (string)(await Body(context))["chat_note"];
                lock (store.Sync)
                {
                    var visitor = Get(store, id);
                    if (string.IsNullOrWhiteSpace(text))
                    {
                        return Fail("A note is needed.");
                    }

                    visitor.Notes.Add(new VisitorNote { Id = store.NextId(), Note = text, CreatedBy = Me(context).Agent.Fullname, Date = DateTime.UtcNow });
                    return Ok(message: "Note added.");
                }
            });
        }

        private static JObject Detail(string name, JToken value)
        {
            return new JObject { ["name"] = name, ["value"] = value };
        }

        private static VisitorEntry Get(Store store, string id)
        {
            return store.FindVisitor(id) ?? throw StoreException.NotFound("Visitor " + id);
        }
    }
}
