/*
 * Opens a file at a path for reading and returns its stream as a completed task.
 */
using System.Threading.Tasks;
using System.IO;
using WELVIZO.Services.Storage;

namespace WELVIZO.Droid.Services
{
    class DroidFileStreamService : IFileStreamService
    {
        public Task<Stream> OpenFileStream(string path)
        {
            return Task.FromResult((Stream)File.OpenRead(path));
        }
    }
}
