/*
 * Picks the row layout for each child of an expandable callback-ticket form. Every group row uses
 * item_callback_group, and each child's form model type maps to its own layout. The chosen layout
 * resource id also serves as the view type, so GetChildItemLayoutId returns it unchanged.
 */
using System;
using Android.Runtime;
using WELVIZO.Model.AddForm;
using MvvmCross.AdvancedRecyclerView.TemplateSelectors;

namespace WELVIZO.Droid.Common.TemplateSelectors
{
    [Preserve(AllMembers = true)]
    class AddCallbackTicketExpandableTemplateSelector : MvxExpandableTemplateSelector
    {

        public AddCallbackTicketExpandableTemplateSelector()
          : base(Resource.Layout.item_callback_group)
        {
        }

        protected override int GetChildItemViewType(object forItemObject)
        {
            // The type checks run in order and the first match wins; for example, a TextFieldForm
            // child yields item_callback_text_field.
            if (forItemObject is SelectItemForm)
            {
                return Resource.Layout.item_callback_select_line;
            }

            if (forItemObject is AssignOperatorForm)
            {
                return Resource.Layout.item_callback_assign;
            }

            if (forItemObject is TextFieldForm)
            {
                return Resource.Layout.item_callback_text_field;
            }

            if (forItemObject is SelectDateForm)
            {
                return Resource.Layout.item_callback_date;
            }

            if (forItemObject is SelectListItemForm)
            {
                return Resource.Layout.item_callback_list;
            }

            if (forItemObject is FileUploadForm)
            {
                return Resource.Layout.item_callback_upload;
            }

            // Any child model type not listed above throws, so a new form type needs its own
            // branch here.
            throw new InvalidOperationException("View not registered.");
        }

        protected override int GetChildItemLayoutId(int fromViewType)
        {
            // Returning the view type as the layout id works only because GetChildItemViewType
            // returns layout ids as view types.
            return fromViewType;
        }
    }
}
