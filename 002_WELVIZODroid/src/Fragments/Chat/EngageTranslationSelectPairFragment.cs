/*
 * Shows the translation chat language-pair selection as a bottom-sheet dialog bound to its view
 * model. It inflates a bound layout and expands the sheet fully the first time it is laid out.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using WELVIZO.ViewModels.Chat;
using WELVIZO.Model.ServiceObjects.Chat;
using Android.Support.Design.Widget;
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Newtonsoft.Json;
using WELVIZO.Droid.Common.ValueConverters;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.Design;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace WELVIZO.Droid.Fragments.Chat
{
    [MvxFragmentPresentation]
    public class EngageTranslationSelectPairFragment : MvxBottomSheetDialogFragment<SelectLanguagesTranslateChatViewModel>
    {
       /// <summary>
       /// Public tag string for this dialog; the class itself never reads it.
       /// </summary>
       public const string EngageTranslationSelectPairFragmentTag = "EngageTranslationSelectPairFragmentTag";

        public EngageTranslationSelectPairFragment() { }
        public EngageTranslationSelectPairFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is discarded; the view returned below comes from the binding
            // inflater instead.
            base.OnCreateView(inflater, container, savedInstanceState);

            // BindingInflate attaches the layout's MvvmCross bindings to the view model. The view
            // is not attached to container because the dialog hosts it.
            var view = this.BindingInflate(Resource.Layout.engage_translate_fragment_bottom_select_pair, container, false);
            
             // The handler acts only on the first global layout pass, expanding the sheet once
             // when it opens; later passes leave the sheet state to the user.
             var expandedOnce = false;
             view.ViewTreeObserver.GlobalLayout += (sender, args) =>
            {
                // Parent stays null until the view is attached to the sheet container, so early
                // layout passes are skipped without using up the one-time expansion.
                if (expandedOnce || view.Parent == null)
                    return;
                expandedOnce = true;

                view.Parent.RequestLayout();

                // The parent is the container carrying the bottom-sheet behavior; setting
                // StateExpanded opens the sheet fully rather than at its peek height.
                var behavior = BottomSheetBehavior.From(view.Parent as View);
                behavior.State = BottomSheetBehavior.StateExpanded;
            };
            
            return view;
        }

        /// <summary>
        /// Applies the bottom-sheet style to the dialog this fragment creates.
        /// </summary>
        public override int Theme => Resource.Style.AppTheme_BottomSheet;

      
    }
}
