// Stand-in for MvvmCross (MvvmCross.Plugin.PictureChooser): only the members WELVIZO calls.
using System.IO;
using System.Threading.Tasks;

namespace MvvmCross.Plugin.PictureChooser
{
    // Shaped by the callers: SendPhotoCommandBuilder awaits ChoosePictureFromLibrary(int, int).
    // A null stream means the user cancelled.
    public interface IMvxPictureChooserTask
    {
        Task<Stream> ChoosePictureFromLibraryAsync(int maxPixelDimension, int percentQuality);

        Task<Stream> ChoosePictureFromLibrary(int maxPixelDimension, int percentQuality);

        Task<Stream> TakePictureAsync(int maxPixelDimension, int percentQuality);
    }
}
