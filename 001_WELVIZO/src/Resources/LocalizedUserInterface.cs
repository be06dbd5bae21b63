/*
 * Every LocalizedUserInterface instance returns the same static UserInterface object through
 * Strings.
 */
namespace WELVIZO.Resources
{
    public class LocalizedUserInterface
    {
        private static readonly UserInterface LocalizedStringsResources = new UserInterface();
        public UserInterface Strings => LocalizedStringsResources;
    }
}
