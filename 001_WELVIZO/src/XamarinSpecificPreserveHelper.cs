/*
 * Defines the Preserve attribute that the linker recognizes by name, with AllMembers on by
 * default, and an empty class marked with it.
 */
using Com.OneSignal.Abstractions;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace WELVIZO
{
    [Preserve(AllMembers = true)]
    public static class LinkerPreserve
    {
        static LinkerPreserve()
        {
        }
    }

    public class PreserveAttribute : Attribute
    {
        public bool Conditional;
        public bool AllMembers = true;
    }
}
