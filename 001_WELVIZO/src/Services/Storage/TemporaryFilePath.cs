/*
 * Holds a file name together with its full path as a Uri.
 */
using System;

namespace WELVIZO.Services.Storage
{
    public class TemporaryFilePath
    {
        public string FileName { get; set; }

        public System.Uri FullFilePath { get; set; }
    }
}
