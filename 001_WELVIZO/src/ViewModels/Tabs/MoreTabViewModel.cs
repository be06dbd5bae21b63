/*
 * More tab view model relying entirely on base behaviour.
 */
using WELVIZO.ViewModels.Base;

namespace WELVIZO.ViewModels.Tabs
{
    public class MoreTabViewModel : BaseApplicationMvxViewModel<string>
    {
    }
}
