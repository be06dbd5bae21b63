/*
 * Exposes the history section of a call log by selecting the CallLogHistory group from a shared
 * CallLogDetailsViewModel's expandable items. Only an ExpandableItems change on the parent raises
 * all properties here again. Unlike the general section, a CallLog change alone does not refresh
 * this view.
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
    public class CallLogDetailsHistoryViewModel : BaseApplicationMvxViewModel<string>
    {
        public CallLogDetailsHistoryViewModel(CallLogDetailsViewModel callLogDetailsViewModel)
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
        /// The as-cast makes Items null when no CallLogHistory group is among the parent's items,
        /// so HasAnyItems expects the group to be present.
        /// </summary>
        public IEnumerable<CallLogHistory> Items => CallLogDetailsViewModel.ExpandableItems.FirstOrDefault(x => x is ExpandableItem<CallLogHistory>) as ExpandableItem<CallLogHistory>;

        public bool HasAnyItems => Items.Any();
    }
}
