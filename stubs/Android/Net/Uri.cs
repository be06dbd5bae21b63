// Stand-in for Mono.Android (Android.Net.Uri): only the members WELVIZO calls.
using System;

namespace Android.Net
{
    public abstract partial class Uri : Java.Lang.Object
    {
        public static Uri Parse(string uriString) => new StringUri(uriString);

        /// <summary>
        /// The path is appended as given; Android's Uri.fromFile uses the file's absolute path and
        /// encodes it.
        /// </summary>
        public static Uri FromFile(Java.IO.File file) => new StringUri("file://" + file.Path);

        public abstract string Scheme { get; }

        public abstract string Host { get; }

        public abstract string Path { get; }

        public abstract string LastPathSegment { get; }

        private sealed class StringUri : Uri
        {
            private readonly string value;

            public StringUri(string value)
            {
                this.value = value ?? string.Empty;
            }

            private System.Uri Parsed => System.Uri.TryCreate(value, UriKind.Absolute, out var uri) ? uri : null;

            public override string Scheme => value.Contains(":") ? value.Substring(0, value.IndexOf(':')) : null;

            public override string Host => Parsed?.Host;

            public override string Path => Parsed?.AbsolutePath ?? value;

            public override string LastPathSegment
            {
                get
                {
                    var path = Path?.TrimEnd('/');
                    return string.IsNullOrEmpty(path) ? null : path.Substring(path.LastIndexOf('/') + 1);
                }
            }

            public override bool Equals(object obj) => obj is StringUri other && other.value == value;

            public override int GetHashCode() => value.GetHashCode();

            public override string ToString() => value;
        }
    }
}
