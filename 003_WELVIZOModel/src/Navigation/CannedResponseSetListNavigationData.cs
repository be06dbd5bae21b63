using System.Collections.Generic;
using WELVIZO.Model.ServiceObjects.CannedResponseSets;

namespace WELVIZO.Model.Navigation
{
    /// <summary>
    /// One level of the canned-response tree: the sets under RequestedParentId (null for the top)
    /// and the items of the opened set.
    /// </summary>
    public class CannedResponseSetListNavigationData
    {
        public IEnumerable<CannedResponseSetItem> Sets { get; set; }

        public string RequestedParentId { get; set; }

        public IEnumerable<CannedResponseItem> SetContent { get; set; }
    }
}
