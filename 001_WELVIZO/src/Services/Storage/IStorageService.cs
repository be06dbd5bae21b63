/*
 * Async key-value storage that stores an object, deletes by key and reads a typed value.
 */
using System.Threading.Tasks;

namespace WELVIZO.Services.Storage
{
    public interface IStorageService
    {
        Task Delete(string key);

        Task Store(string key, object value);

        Task<T> SafeGet<T>(string key);
    }
}
