/*
 * Tablet pane showing the call-history section of a shared CallLogDetailsViewModel. It listens to
 * the parent's PropertyChanged and re-raises all of its own properties, so Items and HasAnyItems
 * are read again whenever the parent's ExpandableItems changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.CallLogs;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels.Tablet.CallLog
{
    public class CallLogDetailsHistoryViewModel : BaseApplicationMvxViewModel<string>
    {
        public CallLogDetailsViewModel CallLogDetailsViewModel { get; private set; }
        
        public CallLogDetailsHistoryViewModel(CallLogDetailsViewModel callLogDetailsViewModel)
        {
            CallLogDetailsViewModel = callLogDetailsViewModel;
            CallLogDetailsViewModel.PropertyChanged += CallLogDetailsViewModelOnPropertyChanged;
        }

        private void CallLogDetailsViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other parent properties, CallLog among them, are ignored, so this pane refreshes
            // only when the section list is raised.
            if (e.PropertyName == nameof(CallLogDetailsViewModel.ExpandableItems))
            {
                RaiseAllPropertiesChanged();
            }
        }
        
        public IEnumerable<CallLogHistory> Items
        {
            get
            {
                // Gives null when there is no CallLogHistory section, and HasAnyItems treats that
                // as empty.
                return CallLogDetailsViewModel.ExpandableItems.FirstOrDefault(x => x is ExpandableItem<CallLogHistory>) as ExpandableItem<CallLogHistory>;
            }
        }

        public bool HasAnyItems
        {
            // Items is looked up afresh on each read, scanning the parent's sections with
            // FirstOrDefault.
            get { return Items?.Any() ?? false; }
        }
    }
}
