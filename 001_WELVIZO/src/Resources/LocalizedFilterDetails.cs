/*
 * Every LocalizedFilterDetails instance returns the same static FilterDetailsResources object
 * through Strings.
 */
namespace WELVIZO.Resources
{
    public class LocalizedFilterDetails
    {
        private static readonly FilterDetailsResources LocalizedStringsResources = new FilterDetailsResources();
        public FilterDetailsResources Strings => LocalizedStringsResources;
    }
}
