/*
 * Chooses one of two row layouts for each list item. Groups holding set content and loadable set
 * items get the set layout, while groups holding a set and any other object get the preview
 * layout.
 */
using Android.Content;
using WELVIZO.Droid.Common.TemplateSelectors;
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects.CannedResponseSets;

namespace WELVIZO.Droid
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class CannedResponseTemplateSelector : MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates.IMvxTemplateSelector
    {
        /// <summary>
        /// The two view type values only need to differ from each other.
        /// </summary>
        private const int SetTemplateViewType = 10;
        private const int ItemTemplateViewType = 11;

        public int GetItemViewType(object forItemObject)
        {
            if (forItemObject is CannedResponseItemGroup)
            {
                if ((forItemObject as CannedResponseItemGroup).IsSetContent)
                    return SetTemplateViewType;

                return ItemTemplateViewType;
            }
            else if (forItemObject is LoadableItemViewModel<CannedResponseSetItem>)
            {
                return SetTemplateViewType;
            }
            else
            {
                return ItemTemplateViewType;
            }
        }

        public int GetItemLayoutId(int fromViewType)
        {
            // Any view type other than SetTemplateViewType, including unknown ones, falls back to
            // the preview layout.
            if (fromViewType != SetTemplateViewType)
                return Resource.Layout.canned_response_preview_layout;
            else
                return Resource.Layout.canned_response_recycler_set_layout;
        }

        public int ItemTemplateId { get; set; }
    }
}
