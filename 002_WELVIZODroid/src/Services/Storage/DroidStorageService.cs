/*
 * Stores values as JSON strings under caller keys in one shared preferences file; each write
 * commits synchronously, and the returned tasks are already complete.
 */
using Android.App;
using Android.Content;
using WELVIZO.Services.Storage;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace WELVIZO.Droid.Services.Storage
{
    public class DroidStorageService : IStorageService
    {
        private readonly ISharedPreferences _sharedPreferences;

        public DroidStorageService()
        {
            _sharedPreferences = Application.Context.GetSharedPreferences("AppLHSharedPreferences", FileCreationMode.Append);
        }

        public Task Delete(string key)
        {
            _sharedPreferences.Edit().Remove(key).Commit();
            return Task.FromResult(true);
        }

        public Task Store(string key, object value)
        {
            var objectJsonValue = JsonConvert.SerializeObject(value);
            // Any serializable value is written, null included; Commit blocks until the value is
            // saved.
            _sharedPreferences.Edit().PutString(key, objectJsonValue).Commit();
            return Task.FromResult(true);
        }

        public Task<T> SafeGet<T>(string key)
        {
            var objectJsonValue = _sharedPreferences.GetString(key, string.Empty);
            // A key that is missing or stored empty returns default(T), such as null or 0;
            // otherwise the stored JSON is deserialized, and malformed text throws here.
            return Task.FromResult(string.IsNullOrEmpty(objectJsonValue) ? default(T) : JsonConvert.DeserializeObject<T>(objectJsonValue));
        }
    }
}
