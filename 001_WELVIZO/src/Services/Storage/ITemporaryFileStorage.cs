using System.Threading.Tasks;
using WELVIZO.Model.Utilities;

namespace WELVIZO.Services.Storage
{
    /// <summary>
    /// Temporary file storage.
    /// Allows to store files without configuring a permanent storage by user and without scoping/rights issues
    /// </summary>
    public interface ITemporaryFileStorage
    {
        /// <summary>
        /// The extension is passed apart from the name; desiredFileName is optional and defaults to
        /// null. The result is the written file's path, wrapped in a Response.
        /// </summary>
        Task<Response<TemporaryFilePath>> WriteToTemporaryStorage(System.IO.Stream streamWhichShouldBeWrittenToTempStorage, string fileExtension, string desiredFileName = null);

        /// <summary>
        /// Opens stream to file from temp storage.
        /// </summary>
        /// <param name="fileName">The name of file including it's extension</param>
        Task<Response<System.IO.Stream>> OpenFileFromTemporaryStorage(string fileName);
    }
}
