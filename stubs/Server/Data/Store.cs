// Stand-in server for WELVIZO: the in-memory store every answer comes from (first filled from the seed file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WELVIZO.Model.ServiceObjects;
using WELVIZO.Model.ServiceObjects.Knowledge;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Model.ServiceObjects.ResponseResults;
using WELVIZO.Model.ServiceObjects.Tickets;

namespace WELVIZO.StubServer.Data
{
    // Handlers read and change the lists while holding Sync. New ids are numbers above every seed id
    // (seed ids stay below 1000), so newer messages always have larger ids.
    public class Store
    {
        /// <summary>
        /// NextId bumps this counter atomically, so ids can be handed out without holding Sync: the
        /// first call gives "1001", the next "1002".
        /// </summary>
        private long _lastId = 1000;

        /// <summary>
        /// Both helpers are built with this store while its lists are still empty, since Load fills
        /// the lists only after construction.
        /// </summary>
        public Store()
        {
            Tokens = new TokenIssuer(this);
            Chat = new ChatDesk(this);
        }

        public object Sync { get; } = new object();

        public TokenIssuer Tokens { get; }

        public ChatDesk Chat { get; }

        // topic, event, payload: a message for everyone joined to the topic on the chat socket.
        public event Action<string, string, JObject> Broadcast;

        [JsonProperty("operators")]
        public List<OperatorAccount> Operators { get; } = new List<OperatorAccount>();

        [JsonProperty("departments")]
        public List<DepartmentEntry> Departments { get; } = new List<DepartmentEntry>();

        [JsonProperty("form_windows")]
        public List<FormWindow> FormWindows { get; } = new List<FormWindow>();

        [JsonProperty("tickets")]
        public List<TicketDetails> Tickets { get; } = new List<TicketDetails>();

        [JsonProperty("callbacks")]
        public List<CallLogDetailsResponse> Callbacks { get; } = new List<CallLogDetailsResponse>();

        [JsonProperty("filters")]
        public List<SavedFilter> Filters { get; } = new List<SavedFilter>();

        // The fields offered when an operator adds a filter, per system.
        [JsonProperty("filter_options")]
        public Dictionary<string, List<EditableFieldDetails>> FilterOptions { get; } = new Dictionary<string, List<EditableFieldDetails>>();

        [JsonProperty("visitors")]
        public List<VisitorEntry> Visitors { get; } = new List<VisitorEntry>();

        [JsonProperty("chats")]
        public List<ChatSession> ChatSessions { get; } = new List<ChatSession>();

        [JsonProperty("operator_messages")]
        public List<OperatorMessage> OperatorMessages { get; } = new List<OperatorMessage>();

        [JsonProperty("canned_sets")]
        public List<CannedSet> CannedSets { get; } = new List<CannedSet>();

        [JsonProperty("articles")]
        public List<KnowledgeItem> Articles { get; } = new List<KnowledgeItem>();

        [JsonProperty("sms_numbers")]
        public List<string> SmsNumbers { get; } = new List<string>();

        public List<SmsInvitation> SmsInvitations { get; } = new List<SmsInvitation>();

        // Usernames a password reset was asked for.
        public List<string> PasswordResets { get; } = new List<string>();

        public Dictionary<string, Attachment> Attachments { get; } = new Dictionary<string, Attachment>();

        /// <summary>
        /// Reads the whole seed file and fills the get-only lists in place through Api.Settings, so
        /// dates are read as UTC. The seed keys are the JsonProperty names above.
        /// </summary>
        public static Store Load(string path)
        {
            var store = new Store();
            JsonConvert.PopulateObject(File.ReadAllText(path), store, Http.Api.Settings);
            // Each ticket is then tied back to the operator records.
            foreach (var ticket in store.Tickets)
            {
                // Watchers are swapped for the Agent object of the matching operator, and ids with
                // no operator are dropped. For example, watchers with ids "5" and "99", where only
                // "5" is an operator, become one watcher. Because that is the operator's own Agent
                // instance, the chatting flag set by AgentOf also shows on the ticket.
                ticket.Watchers = (ticket.Watchers ?? Enumerable.Empty<Agent>())
                    .Select(x => store.FindOperator(x.Id)?.Agent).Where(x => x != null).ToList();
                // Comments become a fresh List, empty when the seed has none, so later code can
                // add to them.
                ticket.Comments = ticket.Comments?.ToList() ?? new List<Comment>();
            }

            return store;
        }

        /// <summary>
        /// The result is the counter's text, such as "1001", and is never a seed id.
        /// </summary>
        public string NextId()
        {
            return Interlocked.Increment(ref _lastId).ToString();
        }

        /// <summary>
        /// Nothing happens when no socket handler has subscribed to Broadcast.
        /// </summary>
        public void Publish(string topic, string @event, JObject payload)
        {
            Broadcast?.Invoke(topic, @event, payload);
        }

        /// <summary>
        /// This and the other Find methods scan the list in order and return the first match, or
        /// null when nothing matches. They do not lock, so callers hold Sync.
        /// </summary>
        public OperatorAccount FindOperator(string id)
        {
            return Operators.FirstOrDefault(x => x.Id == id);
        }

        public DepartmentEntry FindDepartment(string id)
        {
            return Departments.FirstOrDefault(x => x.Id == id);
        }

        public TicketDetails FindTicket(string id)
        {
            // The ticket id is compared through its ToString text, so a route segment such as
            // "1001" can match it directly.
            return Tickets.FirstOrDefault(x => x.Id.ToString() == id);
        }

        public CallLogDetailsResponse FindCallback(string id)
        {
            return Callbacks.FirstOrDefault(x => x.Id == id);
        }

        public VisitorEntry FindVisitor(string id)
        {
            return Visitors.FirstOrDefault(x => x.Id == id);
        }

        public ChatSession FindChat(string id)
        {
            return ChatSessions.FirstOrDefault(x => x.Id == id);
        }

        // The operator as the app sees it, with the chatting flag brought up to date.
        public Agent AgentOf(OperatorAccount account)
        {
            // The flag is worked out again on each call: it is true when any session that is not
            // closed belongs to this operator. This changes the shared Agent object, so the flag
            // may be stale until the next call.
            account.Agent.IsChatting = ChatSessions.Any(x => !x.IsClosed && x.OperatorId == account.Id);
            return account.Agent;
        }
    }
}
