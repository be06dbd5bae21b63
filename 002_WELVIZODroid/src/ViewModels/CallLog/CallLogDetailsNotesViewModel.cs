/*
 * Exposes the notes section of a call log by selecting the CallLogNote group from a shared
 * CallLogDetailsViewModel's expandable items. Every property is raised again whenever the parent's
 * ExpandableItems change, so Items and HasAnyItems are read afresh.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.CallLogs;

namespace WELVIZO.Droid.ViewModels.CallLog
{
    public class CallLogDetailsNotesViewModel : BaseApplicationMvxViewModel<string>
    {
        public CallLogDetailsNotesViewModel(CallLogDetailsViewModel callLogDetailsViewModel)
        {
            CallLogDetailsViewModel = callLogDetailsViewModel;

            CallLogDetailsViewModel.PropertyChanged += CallLogDetailsViewModelOnPropertyChanged;
        }

        void CallLogDetailsViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(CallLogDetailsViewModel.ExpandableItems):
                    RaiseAllPropertiesChanged();
                    break;
            }
        }

        public CallLogDetailsViewModel CallLogDetailsViewModel { get; private set; }

        /// <summary>
        /// The first CallLogNote group is used, and Items is null when there is none. HasAnyItems
        /// relies on that group being there.
        /// </summary>
        public IEnumerable<CallLogNote> Items => CallLogDetailsViewModel.ExpandableItems.FirstOrDefault(x => x is ExpandableItem<CallLogNote>) as ExpandableItem<CallLogNote>;

        public bool HasAnyItems => Items.Any();
    }
}
