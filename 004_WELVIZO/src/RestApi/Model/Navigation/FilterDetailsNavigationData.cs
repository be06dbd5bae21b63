/*
 * Bundles a Filter, its details and a system string so they travel together as one navigation
 * argument.
 */
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.RestApi.Model.FilterRelated;

namespace WELVIZO.RestApi.Model.Navigation
{
    public class FilterDetailsNavigationData
    {
        public Filter Filter { get; set; }

        public FilterDetailsData FilterDetailsData { get; set; }

        public string System { get; set; }
    }
}
