// Stand-in for MvvmCross's Android layer (MvvmCross.Plugin.PictureChooser.Platforms.Android): a device stand-in.
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;
using MvvmCross.Plugin.PictureChooser;

namespace MvvmCross.Platforms.Android.Views
{
    // The picture the user picks or takes next is handed in by the host program or a test through
    // NextPictures; when none is queued the user cancelled and the result is null.
    public class MvxPictureChooserTask : IMvxPictureChooserTask
    {
        public static ConcurrentQueue<Stream> NextPictures { get; } = new ConcurrentQueue<Stream>();

        // The gallery or camera comes in front of the app and goes again (the host moves the
        // app's screen through that).
        public static event System.Action Showing;

        public Task<Stream> ChoosePictureFromLibraryAsync(int maxPixelDimension, int percentQuality) => Task.FromResult(Next());

        public Task<Stream> ChoosePictureFromLibrary(int maxPixelDimension, int percentQuality) => Task.FromResult(Next());

        public Task<Stream> TakePictureAsync(int maxPixelDimension, int percentQuality) => Task.FromResult(Next());

        private static Stream Next()
        {
            Showing?.Invoke();
            return NextPictures.TryDequeue(out var picture) ? picture : null;
        }
    }
}
