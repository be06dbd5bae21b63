/*
 * Updates the tab list filters for a given operator id and returns them in a Response;
 * ClearFilters removes them.
 */
using WELVIZO.Model.Utilities;
using System.Threading.Tasks;

namespace WELVIZO.Services.Filters
{
    [Preserve(AllMembers = true)]
    public interface IFiltersService
    {
        Task<Response<TabListsFilters>> UpdateFilters(string currentOperatorId);

        Task ClearFilters();
    }
}
