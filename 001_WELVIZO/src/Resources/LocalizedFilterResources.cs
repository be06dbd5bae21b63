/*
 * Every LocalizedFilterResources instance returns the same static FilterUIResources object through
 * Strings.
 */
namespace WELVIZO.Resources
{
    public class LocalizedFilterResources
    {
        private static readonly FilterUIResources LocalizedStringsResources = new FilterUIResources();
        public FilterUIResources Strings => LocalizedStringsResources;
    }
}
