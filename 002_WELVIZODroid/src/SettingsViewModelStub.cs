/*
 * An empty view model type that only fixes BaseApplicationMvxViewModel's parameter to object.
 */
using WELVIZO.ViewModels.Base;

namespace WELVIZO.Droid
{
    public class SettingsViewModelStub : BaseApplicationMvxViewModel<object>
    {
    }
}
