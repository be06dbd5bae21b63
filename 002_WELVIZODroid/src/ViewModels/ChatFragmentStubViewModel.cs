/*
 * Backs the Android chat screen, holding a VisitorDetailsViewModel for the visitor tabs and a
 * ChatViewModel for the active chat. Five tab filters are driven through FilterSelected and
 * SelectedIndex. Visitor details are loaded once, on demand, from the chat's visitor id and person
 * adapter. Chat must therefore be assigned before LoadVisitorDetails is called.
 */
using System.Collections.Generic;
using System.Linq;
using WELVIZO.Commands;
using WELVIZO.Model.Navigation;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.Model.ServiceObjects.Visitor;
using WELVIZO.RestApi.Model.Navigation;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Chat;
using WELVIZO.ViewModels.Visitors;
using MvvmCross.Commands;

namespace WELVIZO.Droid.ViewModels
{
    public class ChatFragmentStubViewModel : BaseApplicationMvxViewModel<ChatNavigationData>
    {
        public ChatFragmentStubViewModel(VisitorDetailsViewModel visitorDetailsViewModel)
        {
            Details = visitorDetailsViewModel;
        }

        private bool isVisitorDetailsLoaded;
        private int _selectedIndex = 0;

        public List<Filter> Filters { get; } = new List<Filter> {
             new Filter { Id = 1.ToString(), IsSelected = true, Name = "Active Chat" },
             new Filter { Id = 2.ToString(), IsSelected = false, Name = "General" },
             new Filter { Id = 3.ToString(), IsSelected = false, Name = "Navigation History" },
             new Filter { Id = 4.ToString(), IsSelected = false, Name = "Call History" },
             new Filter { Id = 5.ToString(), IsSelected = false, Name = "Notes" }};

        /// <summary>
        /// The navigation parameter is left unused, and the base Prepare is not called.
        /// </summary>
        public override void Prepare(ChatNavigationData parameter)
        {

        }

        public VisitorDetailsViewModel Details { get; set; }

        public ChatViewModel Chat { get; set; }

        public void LoadVisitorDetails()
        {
            if (isVisitorDetailsLoaded)
            {
                return;
            }

            // The flag is set before Prepare and Load run, so a later call returns at once even if
            // this one fails part way.
            isVisitorDetailsLoaded = true;

            // Details is prepared with empty collections. Only the visitor Id, the chat's person
            // adapter and the push-launch flag carry data into it.
            Details.Prepare(new VisitorDetailsNavigationData(Enumerable.Empty<Model.ServiceObjects.DetailsProperty>(),
                                                             new VisitorDetailsCallHistory(),
                                                             Enumerable.Empty<NavigationHistoryItem>(),
                                                             Enumerable.Empty<VisitorNote>())
            {
                HasLaunchedFromPush = true,
                PersonAdapter = Chat.NavigatedPersonAdapter,
                Id = Chat.VisitorId
            });
            Details.Load();
        }


        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                if (_selectedIndex != value)
                {
                    // The same rule applies as on the call log screen: the old flag is cleared
                    // when it is in range, and the new index must be a valid position, 0 to 4
                    // here.
                    if (Filters.Count > _selectedIndex)
                    {
                        Filters[_selectedIndex].IsSelected = false;
                    }

                    _selectedIndex = value;
                    Filters[_selectedIndex].IsSelected = true;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// A new command is built on every read, and a filter absent from Filters is ignored.
        /// </summary>
        public MvxCommand<Filter> FilterSelected => new MvxExceptionGuardedCommand<Filter>(filter =>
        {
            var index = Filters.IndexOf(filter);

            if (index != -1)
            {
                SelectedIndex = index;
            }
        });


    }
}
