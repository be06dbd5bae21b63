/*
 * Exposes the general-details section of a call log to a bound view by picking the
 * CallLogDetailProperty group out of a shared CallLogDetailsViewModel's expandable items. When the
 * parent's items or call log change, all of this view model's properties are raised again, so
 * Items and HasAnyItems are re-read on each change.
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
    public class CallLogDetailsGeneralViewModel : BaseApplicationMvxViewModel<string>
    {
        public CallLogDetailsGeneralViewModel(CallLogDetailsViewModel callLogDetailsViewModel)
        {
            CallLogDetailsViewModel = callLogDetailsViewModel;

            CallLogDetailsViewModel.PropertyChanged += CallLogDetailsViewModelOnPropertyChanged;
        }

        void CallLogDetailsViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(CallLogDetailsViewModel.ExpandableItems):
                case nameof(CallLogDetailsViewModel.CallLog):
                    RaiseAllPropertiesChanged();

                    // Null-conditional, so the title refresh is skipped while the parent has no
                    // call log yet.
                    CallLogDetailsViewModel?.CallLog?.OnTitleSubtitleChanged();
                    break;
            }
        }

        public CallLogDetailsViewModel CallLogDetailsViewModel { get; private set; }

        /// <summary>
        /// The first matching group wins, and Items is null when none is present. HasAnyItems
        /// therefore needs that group to exist.
        /// </summary>
        public IEnumerable<CallLogDetailProperty> Items => CallLogDetailsViewModel.ExpandableItems.FirstOrDefault(x => x is ExpandableItem<CallLogDetailProperty>) as ExpandableItem<CallLogDetailProperty>;

        public bool HasAnyItems => Items.Any();
    }
}
