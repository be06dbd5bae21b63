using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Base.Note;
using WELVIZO.Droid.ViewModels;
using MvvmCross.ViewModels;
using WELVIZO.Resources;
using MvvmCross.Commands;
using FFImageLoading.Platform;
using WELVIZO.Common.Enums;
using WELVIZO.Common.Services;
using WELVIZO.Core.Services;
using WELVIZO.Model;
using WELVIZO.Model.Notifications;
using WELVIZO.Model.Agents;
using WELVIZO.Model.FilterItems;
using WELVIZO.Model.Notifications.AgentStatusChanged;
using WELVIZO.Model.Tickets;
using WELVIZO.Model.Visitors.Items;
using WELVIZO.ViewModels.ConferenceHistoryItem;
using WELVIZO.ViewModels.Item.FilterSet;
using WELVIZO.ViewModels.Item.List;
using WELVIZO.ViewModels.Chat;
using WELVIZO.ViewModels.Menu;
using WELVIZO.ViewModels.Setting;
using WELVIZO.ViewModels.Visitors;
using MvvmCross;
using Newtonsoft.Json;

namespace WELVIZO.Droid.ViewModels
{
    /// <summary>
    /// Placeholder view model with no state or commands, typed on object navigation data.
    /// </summary>
    public class TicketInfoStubViewModel : BaseApplicationMvxViewModel<object>
    {
        public TicketInfoStubViewModel()
        {
        }
    }
}
