// Stand-in for Mono.Android (Android.Provider): only the members WELVIZO calls.
namespace Android.Provider
{
    public sealed partial class MediaStore : Java.Lang.Object
    {
        public static partial class Images
        {
            public static partial class Media
            {
                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/images/media");
            }

            public static partial class ImageColumns
            {
                public const string Id = "_id";
                public const string Data = "_data";
                public const string BucketDisplayName = "bucket_display_name";
                public const string DateTaken = "datetaken";
                public const string MimeType = "mime_type";
            }
        }
    }
}
