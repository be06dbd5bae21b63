using System.Threading.Tasks;

namespace WELVIZO.ViewModels.Base
{
    public interface IDataLoadingViewModel
    {
        /// <summary>
        /// Reloads the view model data by making the new data request(s) and resetting collections and other fields
        /// </summary>
        Task ReloadData();

        /// <summary>
        /// Called when the view model resumes.
        /// </summary>
        void Resumed();
    }
}
