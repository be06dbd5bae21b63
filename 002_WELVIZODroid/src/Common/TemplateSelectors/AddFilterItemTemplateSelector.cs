/*
 * Chooses a recycler row layout for each filter field view model in two steps. SelectItemViewType
 * maps the concrete view model type to one of four view type constants, and GetItemLayoutId maps
 * that constant to a layout resource.
 */
using WELVIZO.ViewModels.FilterRelated.Details;
using MvvmCross.AdvancedRecyclerView.TemplateSelectors;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;

namespace WELVIZO.Droid.Common.TemplateSelectors
{
    public class AddFilterItemTemplateSelector : MvxTemplateSelector<FieldDetailsViewModel>
    {
        /// <summary>
        /// View type codes 100 to 103 are returned by SelectItemViewType and expected by
        /// GetItemLayoutId. When a field type is added, both methods must be updated together.
        /// </summary>
        public const int CheckboxItemTemplate = 100;
        public const int TextItemTemplate = 101;
        public const int DropdownItemTemplate = 102;
        public const int MultiselectItemTemplate = 103;

        public override int GetItemLayoutId(int fromViewType)
        {
            switch (fromViewType)
            {
                case CheckboxItemTemplate:
                    return Resource.Layout.ticket_filter_checkbox_field;

                case DropdownItemTemplate:
                    return Resource.Layout.ticket_filter_dropdown_field;

                case TextItemTemplate:
                    return Resource.Layout.ticket_filter_textbox_field;

                case MultiselectItemTemplate:
                    return Resource.Layout.ticket_filter_multiselect_field;

                // Any code other than the four constants has no layout and throws.
                default:
                    throw new System.InvalidOperationException();
            }
        }

        protected override int SelectItemViewType(FieldDetailsViewModel forItemObject)
        {
            if (forItemObject is CheckboxFieldDetailsViewModel)
            {
                return CheckboxItemTemplate;
            }

            if (forItemObject is TextBoxFieldDetailsViewModel)
            {
                return TextItemTemplate;
            }

            if (forItemObject is DropdownFieldDetailsViewModel)
            {
                return DropdownItemTemplate;
            }

            if (forItemObject is MultiselectFieldDetailsViewModel)
            {
                return MultiselectItemTemplate;
            }

            // An unregistered field type throws here, and the message names its runtime type. For
            // example, a CheckboxFieldDetailsViewModel yields 100, which maps to
            // ticket_filter_checkbox_field.
            throw new System.InvalidOperationException($"{forItemObject.GetType()} is not a registered type.");
        }
    }
}
