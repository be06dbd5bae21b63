/*
 * Base for menu screens with a string parameter; subclasses supply the menu entries.
 */
using System.Collections.Generic;

namespace WELVIZO.ViewModels.Base
{
    public abstract class BaseMenuViewModel : BaseApplicationMvxViewModel<string>
    {
        public abstract IEnumerable<MenuItemViewModel> GetMenuItems();
    }
}
