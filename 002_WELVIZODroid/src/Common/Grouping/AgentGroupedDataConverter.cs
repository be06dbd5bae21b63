/*
 * Converts agent groups into MvxGroupedData and gives both groups and agents repeatable long ids
 * through one string-to-long mapper.
 */
using WELVIZO.Droid.Common.Expandable;
using WELVIZO.Model.ServiceObjects.People;
using MvvmCross.AdvancedRecyclerView.Data;

namespace WELVIZO.Droid.Common.Grouping
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class AgentGroupedDataConverter : MvxExpandableDataConverter
    {
        private readonly StringIdToUniqueLongIdMapper _unqiUniqueLongIdMapper = new StringIdToUniqueLongIdMapper();

        public override MvxGroupedData ConvertToMvxGroupedData(object item)
        {
            var agentGroup = item as WELVIZO.GroupedData;

            return new MvxGroupedData
            {
                GroupItems = agentGroup.Items,
                Key = agentGroup.Key,
                UniqueId = _unqiUniqueLongIdMapper.GetId("group" + agentGroup.Key)
            };
        }

        
        protected override long GetChildItemUniqueId(object item)
        {
            var castItem = item as Agent;
            // The string combines the agent and department ids, so agent 7 in department 3 becomes
            // "child7group3" and one agent listed under two departments gets two ids. The "child"
            // prefix keeps these strings apart from the "group" strings.
            return _unqiUniqueLongIdMapper.GetId("child" + castItem.Id + "group" + castItem.Department.Id);
        }
    }
}
