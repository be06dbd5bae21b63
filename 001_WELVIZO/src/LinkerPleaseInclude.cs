/*
 * Refers to Json.NET serialization and its string enum converter inside a class marked for
 * preservation, so a linker that strips unreferenced code keeps those members in the build.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace WELVIZO
{
    [Preserve(AllMembers = true)]
    public class LinkerPleaseInclude
    {
        private LinkerPleaseInclude()
        { }

        /// <summary>
        /// Just a method that will be never executed.
        /// </summary>
        public void SerializeJson()
        {
            JsonConvert.SerializeObject("");
            JsonConvert.DeserializeObject("qweqwe");
        }

        public void Include(StringEnumConverter enumConverter)
        {
            var enumCon = new StringEnumConverter();
        }
    }
}
