/*
 * Gives each callback-details list item a long id by building a string key from its fields and
 * mapping that key through the single mapper instance this provider holds.
 */
using System;
using WELVIZO.Droid.Common.Expandable;
using WELVIZO.Model.ServiceObjects.CallLogs;
using MvvmCross.AdvancedRecyclerView.Data.ItemUniqueIdProvider;

namespace WELVIZO.Droid.Common.UniqueIdProviders
{
    public class CallbackDetailsUniqueIdProvider : IMvxItemUniqueIdProvider
    {
        private StringIdToUniqueLongIdMapper _stringIdToUniqueLongIdMapper = new StringIdToUniqueLongIdMapper();

        public long GetUniqueId(object fromObject)
        {
            // Properties are keyed by Name alone, notes by Name + CommentBody + Date, and history
            // entries by Action + Date + VisitorName, so two items equal in those fields get the
            // same key.
            if (fromObject is CallLogDetailProperty callDetailCustomField)
                return _stringIdToUniqueLongIdMapper.GetId(callDetailCustomField.Name);
            else if (fromObject is CallLogNote callLogNote)
                return _stringIdToUniqueLongIdMapper.GetId(callLogNote.Name + callLogNote.CommentBody + callLogNote.Date);
            else if (fromObject is CallLogHistory callLogHistory)
                return _stringIdToUniqueLongIdMapper.GetId(callLogHistory.Action + callLogHistory.Date + callLogHistory.VisitorName);

            // Any other item type throws.
            throw new InvalidOperationException();
        }
    }
}
