using System.Threading.Tasks;
using WELVIZO.Model.Utilities;

namespace WELVIZO.Services.Photos
{
    /// <summary>
    /// Allows to receive the stream of user's last photo taken
    /// </summary>
    public interface ILastTakenPhotoProvider
    {
        /// <summary>
        /// The result is wrapped in a Response rather than returning a bare stream.
        /// </summary>
        Task<Response<System.IO.Stream>> GetLastTakenPhotoStream();
    }
}
