// Stand-in server for WELVIZO: the records the in-memory store keeps beside the app's model classes.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WELVIZO.Model.ServiceObjects;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.Model.ServiceObjects.CannedResponseSets;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Model.ServiceObjects.Visitor;

namespace WELVIZO.StubServer.Data
{
    public class OperatorAccount
    {
        [JsonProperty("password")]
        public string Password { get; set; }

        // Push systems the operator subscribed to ("callback", "repeat_chat").
        [JsonProperty("push_systems")]
        public List<string> PushSystems { get; set; } = new List<string>();

        [JsonProperty("device_ids")]
        public List<string> DeviceIds { get; set; } = new List<string>();

        [JsonProperty("agent")]
        public Agent Agent { get; set; }

        [JsonIgnore]
        public string Id => Agent.Id;
    }

    public class DepartmentEntry
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("tags")]
        public List<SystemTag> Tags { get; set; } = new List<SystemTag>();
    }

    public class FormWindow
    {
        // "ticket" or "callback".
        [JsonProperty("system")]
        public string System { get; set; }

        [JsonProperty("window_id")]
        public long WindowId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("fields")]
        public List<FormWindowField> Fields { get; set; } = new List<FormWindowField>();
    }

    public class SavedFilter
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        // "ticket", "callback", "knowledge" or "visitor".
        [JsonProperty("system")]
        public string System { get; set; }

        // Owner; null for a filter every operator sees.
        [JsonProperty("operator_id")]
        public string OperatorId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("is_application_default_filter")]
        public bool IsApplicationDefaultFilter { get; set; }

        // The filled fields ({name, type, value}); a visitor filter's "current_status" field selects visitors.
        [JsonProperty("fields")]
        public List<EditableFieldDetails> Fields { get; set; } = new List<EditableFieldDetails>();

        // A ticket filter's detail form (the JSON of TicketFilterDetailsResponse), as last saved.
        [JsonProperty("details")]
        public JObject Details { get; set; } = new JObject();
    }

    public class VisitorEntry
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("full_name")]
        public string FullName { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("current_page")]
        public string CurrentPage { get; set; }

        [JsonProperty("current_status")]
        public PersonStatus Status { get; set; } = PersonStatus.Browsing;

        [JsonProperty("hostname")]
        public string HostName { get; set; }

        [JsonProperty("image_url")]
        public string ImageUrl { get; set; }

        [JsonProperty("ip_address")]
        public string IpAddress { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        // The open chat session, "" when none.
        [JsonProperty("chat_session_id")]
        public string ChatSessionId { get; set; } = "";

        [JsonProperty("callback_ids")]
        public List<string> CallbackIds { get; set; } = new List<string>();

        [JsonProperty("notes")]
        public List<VisitorNote> Notes { get; set; } = new List<VisitorNote>();

        [JsonProperty("navigation")]
        public List<NavigationHistoryItem> Navigation { get; set; } = new List<NavigationHistoryItem>();
    }

    public class ChatSession
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("visitor_id")]
        public string VisitorId { get; set; }

        // "0" while nobody has accepted the chat.
        [JsonProperty("operator_id")]
        public string OperatorId { get; set; } = "0";

        [JsonProperty("closed")]
        public bool IsClosed { get; set; }

        [JsonProperty("customer_language")]
        public string CustomerLanguage { get; set; } = "";

        [JsonProperty("operator_language")]
        public string OperatorLanguage { get; set; } = "";

        [JsonProperty("messages")]
        public List<ChatMessage> Messages { get; set; } = new List<ChatMessage>();

        // E-mail addresses a transcript was sent to.
        [JsonProperty("transcripts")]
        public List<string> Transcripts { get; set; } = new List<string>();

        // Set while an "end with delay" is pending.
        [JsonProperty("ends_at")]
        public DateTime? EndsAt { get; set; }
    }

    public class ChatMessage
    {
        public const int TextType = 1;

        [JsonProperty("message_id")]
        public long Id { get; set; }

        // The author operator; "0" for the visitor.
        [JsonProperty("operator_id")]
        public string OperatorId { get; set; } = "0";

        [JsonProperty("from_name")]
        public string FromName { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("created_time")]
        public DateTime CreatedTime { get; set; }

        [JsonProperty("message_type")]
        public int MessageType { get; set; } = TextType;

        [JsonProperty("message_sub_type")]
        public int MessageSubType { get; set; }
    }

    public class OperatorMessage
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("from")]
        public string From { get; set; }

        [JsonProperty("to")]
        public string To { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("created_time")]
        public DateTime CreatedTime { get; set; }

        [JsonProperty("read")]
        public bool Read { get; set; }
    }

    public class CannedSet
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("parent_id")]
        public string ParentId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("items")]
        public List<CannedResponseItem> Items { get; set; } = new List<CannedResponseItem>();
    }

    public class Attachment
    {
        public string Id { get; set; }

        // "chat", "ticket" or "callback".
        public string Kind { get; set; }

        public string Name { get; set; }

        public string ContentType { get; set; }

        public byte[] Content { get; set; }

        public string Url { get; set; }
    }

    // Requests the store only records: SMS invitations, password resets.
    public class SmsInvitation
    {
        public string From { get; set; }

        public string To { get; set; }

        public string Message { get; set; }

        public string OperatorId { get; set; }
    }
}
