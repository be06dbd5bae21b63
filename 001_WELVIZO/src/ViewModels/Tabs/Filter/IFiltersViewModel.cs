/*
 * Exposes the available ticket filters and the selected one, which can be set.
 */
using System.Collections.Generic;

namespace WELVIZO.ViewModels.Tabs.Filter
{
    public interface IFiltersViewModel
    {
        IEnumerable<Model.ServiceObjects.Tickets.Filter> Filters { get; }

        Model.ServiceObjects.Tickets.Filter SelectedFilter { get; set; }
    }
}
