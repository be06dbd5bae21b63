/*
 * Picks a single file limited to the given extensions and returns its stream in a Response.
 */
using WELVIZO.Model.Utilities;
using System.Threading.Tasks;

namespace WELVIZO.Services.Photos
{
    public interface IFilePicker
    {
        Task<Response<System.IO.Stream>> PickSingleFile(params string[] allowedExtensions);
    }
}
