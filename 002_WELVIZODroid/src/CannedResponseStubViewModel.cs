/*
 * Parameterless view model that the canned response fragment's presentation attribute names as its
 * host.
 */
using WELVIZO.ViewModels.Base;

namespace WELVIZO.Droid
{
    public class CannedResponseStubViewModel : BaseApplicationMvxViewModel<object>
    {
        public CannedResponseStubViewModel()
        {
        }
    }
}
