/*
 * Data-loading view model whose list uses a settable ticket filter.
 */
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.ViewModels.Base;

namespace WELVIZO.ViewModels.Tabs.Filter
{
    public interface IFilteredListViewModel : IDataLoadingViewModel
    {
        /// <summary>
        /// Fully qualified because Filter alone would resolve to the enclosing namespace.
        /// </summary>
        Model.ServiceObjects.Tickets.Filter Filter { get; set; }
    }
}
