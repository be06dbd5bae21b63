/*
 * Displays a given URL string; how it is shown depends on the implementation.
 */
namespace WELVIZO.Services
{
    public interface IUrlDisplayService
    {
        void Display(string url);
    }
}
