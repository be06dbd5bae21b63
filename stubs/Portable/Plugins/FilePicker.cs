// Stand-in for Xam.Plugin.FilePicker (Plugin.FilePicker, Plugin.FilePicker.Abstractions): the user's pick is handed in through a queue.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;

namespace Plugin.FilePicker.Abstractions
{
    public interface IFilePicker
    {
        Task<FileData> PickFile(string[] allowedTypes = null);
    }

    public partial class FileData : IDisposable
    {
        private readonly Func<Stream> streamGetter;
        private readonly Action<bool> dispose;

        public FileData()
        {
        }

        public FileData(string filePath, string fileName, Func<Stream> streamGetter, Action<bool> dispose = null)
        {
            FilePath = filePath;
            FileName = fileName;
            this.streamGetter = streamGetter;
            this.dispose = dispose;
        }

        // Stand-in only: a picked file made from its name and contents.
        public FileData(string fileName, byte[] data) : this(fileName, fileName, () => new MemoryStream(data, false))
        {
        }

        public string FileName { get; set; }

        public string FilePath { get; set; }

        public byte[] DataArray
        {
            get
            {
                using (var stream = GetStream())
                using (var copy = new MemoryStream())
                {
                    stream.CopyTo(copy);
                    return copy.ToArray();
                }
            }
        }

        public Stream GetStream() => streamGetter?.Invoke() ?? File.OpenRead(FilePath);

        public void Dispose()
        {
            dispose?.Invoke(true);
        }
    }
}

namespace Plugin.FilePicker
{
    public static partial class CrossFilePicker
    {
        public static IFilePicker Current { get; set; } = new FilePickerImplementation();
    }

    // Stand-in only: each PickFile takes the next file the host or a test queued; an empty queue is the user cancelling (null).
    public partial class FilePickerImplementation : IFilePicker
    {
        public static ConcurrentQueue<FileData> NextPicks { get; } = new ConcurrentQueue<FileData>();

        // Stand-in only: the picker's screen comes in front of the app and goes again (the host
        // moves the app's screen through that).
        public static event Action Showing;

        public Task<FileData> PickFile(string[] allowedTypes = null)
        {
            Showing?.Invoke();
            return Task.FromResult(NextPicks.TryDequeue(out var file) ? file : null);
        }
    }
}
