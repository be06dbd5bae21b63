/*
 * An empty view model with an object parameter. It adds nothing to BaseApplicationMvxViewModel, so
 * all of its behavior comes from that base class.
 */
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Base.Note;
using WELVIZO.Droid.ViewModels;
using MvvmCross.ViewModels;
using WELVIZO.Resources;
using MvvmCross.Commands;
using WELVIZO.Model;
using WELVIZO.ViewModels.Chat;
using WELVIZO.ViewModels.Menu;
using WELVIZO.ViewModels.Visitors;
using MvvmCross;
using Newtonsoft.Json;

namespace WELVIZO.Droid.ViewModels
{
    public class FilterListStubViewModel : BaseApplicationMvxViewModel<object>
    {
        public FilterListStubViewModel()
        {
        }
    }
}
