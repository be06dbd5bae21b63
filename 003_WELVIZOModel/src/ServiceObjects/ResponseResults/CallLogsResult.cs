/*
 * Wrapper whose "call_logs" array becomes CallLogs, left as an empty list when the key is absent.
 */
using System.Collections.Generic;
using WELVIZO.Model.ServiceObjects.CallLogs;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.ResponseResults
{
    public class CallLogsResult
    {
        [JsonProperty("call_logs")]
        public IEnumerable<CallLog> CallLogs { get; set; } = new List<CallLog>();
    }
}
