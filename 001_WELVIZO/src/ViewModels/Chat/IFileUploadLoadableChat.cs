/*
 * Chat view model contract with commands to request a file, send a photo or send a file, plus a
 * completion source for awaiting chat load.
 */
using MvvmCross.Commands;
using System.Threading.Tasks;

namespace WELVIZO.ViewModels.Chat
{
    public interface IFileUploadLoadableChat
    {
        TaskCompletionSource<bool> ChatLoadAwaiter { get; set; }

        MvxCommand RequestFileCommand { get; }

        MvxCommand SendPhotoCommand { get; }

        MvxCommand SendFileCommand { get; }
    }
}
