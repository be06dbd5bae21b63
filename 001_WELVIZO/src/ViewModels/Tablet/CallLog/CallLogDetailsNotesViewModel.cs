/*
 * Tablet pane showing the notes section of a shared CallLogDetailsViewModel. It re-raises all of
 * its properties whenever the parent raises a change to ExpandableItems.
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
    public class CallLogDetailsNotesViewModel : BaseApplicationMvxViewModel<string>
    {
        public CallLogDetailsViewModel CallLogDetailsViewModel { get; private set; }
        
        public CallLogDetailsNotesViewModel(CallLogDetailsViewModel callLogDetailsViewModel)
        {
            CallLogDetailsViewModel = callLogDetailsViewModel;
            CallLogDetailsViewModel.PropertyChanged += CallLogDetailsViewModelOnPropertyChanged;
        }
        
        private void CallLogDetailsViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CallLogDetailsViewModel.ExpandableItems))
            {
                RaiseAllPropertiesChanged();
            }
        }
        
        /// <summary>
        /// Uses the first ExpandableItem&lt;CallLogNote&gt; among the parent's sections, and a
        /// second one is never shown.
        /// </summary>
        public IEnumerable<CallLogNote> Items
        {
            get
            {
                // If no CallLogNote section is present this is null.
                return CallLogDetailsViewModel.ExpandableItems.FirstOrDefault(x => x is ExpandableItem<CallLogNote>) as ExpandableItem<CallLogNote>;
            }
        }

        public bool HasAnyItems
        {
            // Reading Items twice repeats the FirstOrDefault scan. When Items is null the result
            // is false before Any is called.
            get { return Items != null && Items.Any(); }
        }
    }
}
