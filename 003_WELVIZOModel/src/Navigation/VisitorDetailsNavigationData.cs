/*
 * Bundles everything a visitor details screen needs into one navigation parameter. The constructor
 * fixes the details, call history, navigation history and notes as read-only. Id, PersonAdapter
 * and HasLaunchedFromPush stay settable, so the caller can fill them after construction.
 */
using System.Collections.Generic;
using WELVIZO.Model.People;
using WELVIZO.Model.ServiceObjects;
using WELVIZO.Model.ServiceObjects.Visitor;

namespace WELVIZO.Model.Navigation
{
    public class VisitorDetailsNavigationData
    {
        /// <summary>
        /// Stores the four arguments as passed, with no copying and no null checks.
        /// </summary>
        public VisitorDetailsNavigationData(IEnumerable<DetailsProperty> details, VisitorDetailsCallHistory callHistory,
            IEnumerable<NavigationHistoryItem> navigationHistory, IEnumerable<VisitorNote> notes)
        {
            Details = details;
            CallHistory = callHistory;
            NavigationHistory = navigationHistory;
            Notes = notes;
        }

        public string Id { get; set; }

        public PersonAdapter PersonAdapter { get; set; }

        public bool HasLaunchedFromPush { get; set; }

        public IEnumerable<DetailsProperty> Details { get; }

        public VisitorDetailsCallHistory CallHistory { get; }

        public IEnumerable<NavigationHistoryItem> NavigationHistory { get; }

        public IEnumerable<VisitorNote> Notes { get; }
    }
}
