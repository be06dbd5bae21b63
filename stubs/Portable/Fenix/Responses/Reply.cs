// Stand-in for Fenix (Fenix.Responses): only the members WELVIZO calls.
using Newtonsoft.Json.Linq;

namespace Fenix.Responses
{
    // The outcome of a push: the server's phx_reply ("ok"/"error" and its response), or "timeout".
    public class Reply
    {
        public const string Timeout = "timeout";

        public Reply(string status, JObject response)
        {
            Status = status;
            Response = response ?? new JObject();
        }

        public string Status { get; }

        public JObject Response { get; }
    }
}
