/*
 * Tablet container that switches between a chat and four visitor-detail tabs. SelectedIndex tracks
 * the tab and is mirrored into the IsSelected flags of Filters, whose positions 0 to 4 match the
 * Is...Selected properties and the five tab commands. Visitor details are filled lazily: Chat must
 * be assigned before LoadVisitorDetails runs, because that method reads the chat's person adapter
 * and visitor id. Details is prepared and loaded only once. Prepare ignores its navigation
 * parameter.
 */
using System.Collections.Generic;
using System.Linq;
using WELVIZO.Commands;
using WELVIZO.Model.ServiceObjects;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.Model.ServiceObjects.Visitor;
using WELVIZO.RestApi.Model.Navigation;
using WELVIZO.ViewModels.Base;
using MvvmCross.Commands;
using WELVIZO.ViewModels.Chat;
using WELVIZO.ViewModels.Visitors;
using WELVIZO.Model.Navigation;

namespace WELVIZO.ViewModels.Tablet
{
    public class ChatFragmentStubViewModel : BaseApplicationMvxViewModel<ChatNavigationData>
    {
        /// <summary>
        /// List position is what SelectedIndex indexes. Each Id string is one above its position,
        /// so the Notes filter at index 4 has Id "5".
        /// </summary>
        public List<Filter> Filters { get; } = new List<Filter>()
        {
            new Filter {Id = 1.ToString(), IsSelected = true, Name = "Active Chat"},
            new Filter {Id = 2.ToString(), IsSelected = false, Name = "General"},
            new Filter {Id = 3.ToString(), IsSelected = false, Name = "Navigation History"},
            new Filter {Id = 4.ToString(), IsSelected = false, Name = "Call History"},
            new Filter {Id = 5.ToString(), IsSelected = false, Name = "Notes"}
        };
        /// <summary>
        /// Set once LoadVisitorDetails has run and never reset, so later calls return at once.
        /// </summary>
        private bool isVisitorDetailsLoaded;
        private int _selectedIndex;
        
        public ChatFragmentStubViewModel(VisitorDetailsViewModel visitorDetailsViewModel)
        {
            Details = visitorDetailsViewModel;
        }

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

            // Marked before Prepare and Load run, so an exception from either still leaves the
            // details treated as loaded.
            isVisitorDetailsLoaded = true;
            
            // Starts from empty detail, history and note collections and takes only the person
            // adapter and visitor id from Chat, with HasLaunchedFromPush set to true.
            Details.Prepare(new VisitorDetailsNavigationData(Enumerable.Empty<DetailsProperty>(), new VisitorDetailsCallHistory(), Enumerable.Empty<NavigationHistoryItem>(), Enumerable.Empty<VisitorNote>()){HasLaunchedFromPush = true, PersonAdapter = Chat.NavigatedPersonAdapter, Id = Chat.VisitorId });
            Details.Load();
        }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                // Example: moving from 0 to 3 clears Filters[0].IsSelected and sets
                // Filters[3].IsSelected. Through RaiseAllPropertiesChanged it also makes
                // IsActiveChatSelected false and IsCallHistorySelected true. The value must be a
                // valid index into Filters, 0 to 4.
                if (_selectedIndex != value)
                {
                    if (Filters.Count > _selectedIndex)
                    {
                        Filters[_selectedIndex].IsSelected = false;    
                    }
                    _selectedIndex = value;
                    Filters[_selectedIndex].IsSelected = true;
                    RaiseAllPropertiesChanged();
                    RaisePropertyChanged(nameof(SelectedIndex));
                }
            }
        }

        public bool IsActiveChatSelected
        {
            get { return SelectedIndex == 0; }
        }
        
        public bool IsGeneralSelected
        {
            get { return SelectedIndex == 1; }
        }
        
        public bool IsNavigationHistorySelected
        {
            get { return SelectedIndex == 2; }
        }
        
        public bool IsCallHistorySelected
        {
            get { return SelectedIndex == 3; }
        }
        
        public bool IsNotesSelected
        {
            get { return SelectedIndex == 4; }
        }

        public MvxCommand ChatSelected
        {
            get
            {
                // Each read of these command properties builds a new guarded command that sets a
                // fixed index.
                return new MvxExceptionGuardedCommand(() => SelectedIndex = 0);
            }
        }

        public MvxCommand GeneralSelected
        {
            get
            {
                return new MvxExceptionGuardedCommand(() => SelectedIndex = 1);
            }
        }
        
        public MvxCommand NavigationHistorySelected
        {
            get
            {
                return new MvxExceptionGuardedCommand(() => SelectedIndex = 2);
            }
        }
        
        public MvxCommand CallHistorySelected
        {
            get
            {
                return new MvxExceptionGuardedCommand(() => SelectedIndex = 3);
            }
        }
        
        public MvxCommand NotesSelected
        {
            get
            {
                return new MvxExceptionGuardedCommand(() => SelectedIndex = 4);
            }
        }

        public MvxCommand<Filter> FilterSelected
        {
            get
            {
                return new MvxExceptionGuardedCommand<Filter>((filter) =>
                {
                    // IndexOf relies on Filter's equality, so a filter not found in the list gives
                    // -1 and leaves the selection unchanged.
                    int index = Filters.IndexOf(filter);

                    if (index != -1)
                    {
                        SelectedIndex = index;
                    }
                });
            }
        }
    }
}
