/*
 * Navigation data: a set's canned response items and the set's name.
 */
using System.Collections.Generic;
using WELVIZO.Model.ServiceObjects.CannedResponseSets;

namespace WELVIZO.Model.Navigation
{
    public class CannedResponseSetContentNavigationData
    {
        public IEnumerable<CannedResponseItem> Sets { get; set; }

        public string SetName { get; set; }
    }
}
