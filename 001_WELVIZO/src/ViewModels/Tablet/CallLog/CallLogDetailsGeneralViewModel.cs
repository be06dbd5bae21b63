/*
 * Tablet pane over a shared CallLogDetailsViewModel that shows only its general-details section.
 * The constructor subscribes to the parent's PropertyChanged. When the sections or the call log
 * change, every property here is re-raised and the call log's title and subtitle are refreshed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.CallLogs;

namespace WELVIZO.ViewModels.Tablet.CallLog
{
    public class CallLogDetailsGeneralViewModel : BaseApplicationMvxViewModel<string>
    {
        public CallLogDetailsViewModel CallLogDetailsViewModel { get; private set; }
        
        public CallLogDetailsGeneralViewModel(CallLogDetailsViewModel callLogDetailsViewModel)
        {
            CallLogDetailsViewModel = callLogDetailsViewModel;
            CallLogDetailsViewModel.PropertyChanged += CallLogDetailsViewModelOnPropertyChanged;
        }

        private void CallLogDetailsViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CallLogDetailsViewModel.ExpandableItems) || e.PropertyName == nameof(CallLogDetailsViewModel.CallLog))
            {
                RaiseAllPropertiesChanged();
                // Null-conditional, so a parent with no CallLog yet skips the title and subtitle
                // refresh without throwing.
                CallLogDetailsViewModel?.CallLog?.OnTitleSubtitleChanged();
            }
        }
        
        /// <summary>
        /// Only the first ExpandableItem&lt;CallLogDetailProperty&gt; among the parent's sections
        /// is returned, and any later one is ignored.
        /// </summary>
        public IEnumerable<CallLogDetailProperty> Items
        {
            get
            {
                // The as-cast gives null if no section of this type exists, so HasAnyItems then
                // reports false.
                return CallLogDetailsViewModel.ExpandableItems.FirstOrDefault(x => x is ExpandableItem<CallLogDetailProperty>) as ExpandableItem<CallLogDetailProperty>;
            }
        }

        public bool HasAnyItems
        {
            get { return Items?.Any() ?? false; }
        }
    }
}
