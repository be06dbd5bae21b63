/*
 * Holds one internal string constant, visible only inside this assembly.
 */
namespace WELVIZO.Model
{
    static class DraraLiaImagePrefixConstant
    {
        public const string ImagePrefix = "";
    }
}
