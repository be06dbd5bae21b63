/*
 * Chooses a recycler row layout for each filter field view model. SelectItemViewType turns the
 * view model's concrete type into a view type constant, and GetItemLayoutId turns that constant
 * into a layout resource. Header and footer layout ids are exposed for the template interfaces.
 */
using WELVIZO.ViewModels.FilterRelated.Details;
using MvvmCross.AdvancedRecyclerView.TemplateSelectors;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;
using System;

namespace WELVIZO.Droid.Common.TemplateSelectors
{
    public class FilterDetailsItemTemplateSelector : MvxTemplateSelector<FieldDetailsViewModel>, IMvxFooterTemplate, IMvxHeaderTemplate
    {
        /// <summary>
        /// Codes 100 to 103 link the two methods below; a field type added to one switch has to be
        /// added to the other.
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

                default:
                    // Codes outside the four constants have no layout and throw.
                    throw new InvalidOperationException();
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

            // An unregistered field type throws, and the message names its runtime type. For
            // example, a DropdownFieldDetailsViewModel yields 102, which maps to
            // ticket_filter_dropdown_field.
            throw new InvalidOperationException($"{forItemObject.GetType()} is not a registered type.");
        }

        /// <summary>
        /// Header and footer layout ids are plain settable properties; this class never sets them.
        /// </summary>
        public int FooterLayoutId { get; set; }
        public int HeaderLayoutId { get; set; }
    }
}
