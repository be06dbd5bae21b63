/*
 * Fulfils IFilePicker on Android by answering every PickSingleFile call, whatever the extensions,
 * with an already completed Response that holds an error message and no stream.
 */
using System.Threading.Tasks;
using System.IO;
using Android.Provider;
using WELVIZO.Services.Photos;
using WELVIZO.Model.Utilities;
using Android.App;
using Android.Content;
using MvvmCross.Platforms.Android;

namespace WELVIZO.Droid.Services
{
    class DroidFilePicker : IFilePicker
    {
        public Task<Response<Stream>> PickSingleFile(params string[] allowedExtensions)
        {
            return Task.FromResult(
                new Response<Stream>()
                .AddErrorMessage("not implemented")
                )
                ;
        }
    }
}
