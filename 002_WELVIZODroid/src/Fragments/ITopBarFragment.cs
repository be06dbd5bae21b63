/*
 * Contract for fragments that set up the top bar.
 */
namespace WELVIZO.Droid.Fragments
{
    public interface ITopBarFragment
    {
        void SetupTopBar();
    }
}
