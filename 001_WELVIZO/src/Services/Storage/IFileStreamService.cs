/*
 * Opens a stream to the file at the given path, asynchronously.
 */
using System.Threading.Tasks;

namespace WELVIZO.Services.Storage
{
    public interface IFileStreamService
    {
        Task<System.IO.Stream> OpenFileStream(string path);
    }
}
