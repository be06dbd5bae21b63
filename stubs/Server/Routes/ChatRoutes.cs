// Stand-in server for WELVIZO: chat actions over REST (accept, transfer, end, transcript, invite, history, SMS invitations).
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using WELVIZO.StubServer.Data;
using static WELVIZO.StubServer.Http.Api;

namespace WELVIZO.StubServer.Routes
{
    public static class ChatRoutes
    {
        public static void Map(WebApplication app, Store store)
        {
            app.MapPost("/api/chat/{chatId}/accept", (string chatId, HttpContext context) =>
                Ok(message: store.Chat.Accept(chatId, Me(context))));

            // ?operator_id=…&department_id=…
            app.MapPost("/api/chat/{chatId}/transfer", (string chatId, HttpContext context) =>
                Ok(message: store.Chat.Transfer(chatId, Query(context, "operator_id"), Query(context, "department_id"))));

            // ?delay_sec=… ends the chat after that many seconds.
            app.MapPost("/api/chat/{id}/end", (string id, HttpContext context) =>
                Ok(message: store.Chat.End(id, QueryInt(context, "delay_sec", 0))));

            app.MapPost("/api/chat/{chatId}/transcript", async (string chatId, HttpContext context) =>
            {
                var email = (string)(await Body(context))["email"];
                store.Chat.Transcript(chatId, email);
                return Ok(message: "Transcript sent to " + email + ".");
            }).Bare();

            // {"visitor_id", "message"}: a chat for a visitor who has none.
            app.MapPost("/api/chat/invite", async (HttpContext context) =>
            {
                var body = await Body(context);
                var message = store.Chat.Invite((string)body["visitor_id"], Me(context), (string)body["message"]);
                return Ok(new JObject { ["message_id"] = message.Id.ToString() }, "Invitation sent.");
            });

            // Pages of a visitor's messages: limit, ending_message_id (0 = newest).
            app.MapGet("/api/visitor/{id}/chat_history", (string id, HttpContext context) =>
                Payload(store.Chat.VisitorHistory(id, QueryInt(context, "limit", ChatDesk.PageSize), QueryInt(context, "ending_message_id", 0))));

            app.MapGet("/api/chat/{id}/history", (string id) => Payload(store.Chat.ChatHistory(id)));

            app.MapGet("/api/operator_chat/history", (HttpContext context) =>
                Payload(store.Chat.OperatorHistory(Query(context, "operator_from"), Query(context, "operator_to"),
                    QueryInt(context, "limit", ChatDesk.PageSize), QueryInt(context, "ending_message_id", 0))));

            // {"message_id"}
            app.MapPost("/api/operator_chat/read", async (HttpContext context) =>
            {
                store.Chat.MarkRead((string)(await Body(context))["message_id"], Me(context));
                return Ok();
            }).Bare();

            app.MapGet("/api/chat/proactive_invitation/sms_numbers", () =>
            {
                lock (store.Sync)
                {
                    return Ok(store.SmsNumbers.ToList());
                }
            });

            // {"from": one of the sender numbers, "to": "+<calling code><number>", "message"}
            app.MapPost("/api/chat/proactive_invitation/sms", async (HttpContext context) =>
            {
                var body = await Body(context);
                var invitation = new SmsInvitation { From = (string)body["from"], To = (string)body["to"], Message = (string)body["message"], OperatorId = Me(context).Id };
                lock (store.Sync)
                {
                    if (!store.SmsNumbers.Contains(invitation.From))
                    {
                        throw new StoreException("Unknown sender number " + invitation.From + ".");
                    }

                    if (invitation.To == null || invitation.To.Length < 5 || invitation.To[0] != '+' || !invitation.To.Skip(1).All(char.IsDigit))
                    {
                        throw new StoreException("The phone number must look like +<calling code><number>.");
                    }

                    store.SmsInvitations.Add(invitation);
                    return Ok(message: "Invitation sent to " + invitation.To + ".");
                }
            }).Bare();
        }
    }
}
