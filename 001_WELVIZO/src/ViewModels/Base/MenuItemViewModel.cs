/*
 * Menu entry with a fixed name and command, an enabled flag that defaults to true, and a settable
 * destructive flag.
 */
using MvvmCross.Commands;

namespace WELVIZO.ViewModels.Base
{
    public class MenuItemViewModel
    {
        public bool IsEnabled { get; set; } = true;

        public MenuItemViewModel(string name, MvxCommand command)
        {
            Name = name;
            ItemInvokedAction = command;
        }

        public string Name { get; }
        public MvxCommand ItemInvokedAction { get; }
        public bool IsDestructiveAction { get; set; }
    }
}
