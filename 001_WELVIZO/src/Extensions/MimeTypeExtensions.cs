/*
 * Maps a file extension to a MIME type through a fixed case-insensitive table, falling back to
 * application/octet-stream for anything not listed.
 */
using System;
using System.Collections.Generic;

namespace WELVIZO.Extensions
{
    public static class MimeTypeExtensions
    {
        /// <summary>
        /// OrdinalIgnoreCase makes "PNG" and "png" the same key, and keys are stored without a
        /// leading dot.
        /// </summary>
        private static readonly Dictionary<string, string> MimeTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "png", "image/png" }, { "jpg", "image/jpeg" }, { "jpeg", "image/jpeg" }, { "gif", "image/gif" },
            { "pdf", "application/pdf" }, { "txt", "text/plain" }, { "doc", "application/msword" },
            { "docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
            { "xls", "application/vnd.ms-excel" }, { "xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" },
            { "zip", "application/zip" }, { "mp4", "video/mp4" }, { "mov", "video/quicktime" }, { "avi", "video/x-msvideo" }
        };

        /// <summary>
        /// The MIME type for a file extension such as ".png" or "pdf"; unknown ones are sent as
        /// binary data.
        /// </summary>
        public static string GetMimeType(this string fileExtension)
        {
            // Null is turned into a key instead of throwing, and all leading dots are stripped.
            // For example, ".PDF" looks up "PDF" and finds application/pdf, and "..png" becomes
            // "png".
            var key = (fileExtension ?? string.Empty).TrimStart('.');
            return MimeTypes.TryGetValue(key, out var mimeType) ? mimeType : "application/octet-stream";
        }
    }
}
