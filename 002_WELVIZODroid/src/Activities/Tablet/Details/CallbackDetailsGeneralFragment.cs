/*
 * Shows a call log's general details in a tablet fragment. A recycler view header is bound to the
 * view model's call log, and a chip group in that header lists the call log's tags. The fragment's
 * Tags property is bound to the view model's tag collection, and SetTags rebuilds the chips
 * whenever that collection is replaced or changes. Chips can only be built after the header has
 * been bound, because only then is the chip group's location known. Clicks on the chips go back to
 * the view model's AddTag and RemoveTag commands.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Chip;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using WELVIZO.Droid.Extensions.ActionWrappers;
using WELVIZO.Droid.Fragments;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.ValueConverters;
using WELVIZO.ValueConverters.VisitorsRelated;
using WELVIZO.ViewModels.Tablet.CallLog;
using MvvmCross.AdvancedRecyclerView;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Droid.Support.V7.RecyclerView.Model;
using MvvmCross.Platforms.Android.Binding;

namespace WELVIZO.Droid.Activities.Tablet.Details
{
    public class CallbackDetailsGeneralFragment : BaseMvxFragment<CallLogDetailsGeneralViewModel, string>
    {
        /// <summary>
        /// Finds the chip group of the bound header view each time it is called. It stays null
        /// until the header is bound, so SetTags does nothing before then.
        /// </summary>
        private System.Func<ChipGroup> chipGroupProvider;
        /// <summary>
        /// Backing store of Tags. The fragment listens to CollectionChanged on whichever collection
        /// it currently holds.
        /// </summary>
        private ObservableCollection<SystemTag> _tags;

        public CallbackDetailsGeneralFragment() : base(Resource.Layout.fragment_tablet_detail_callback_data)
        {
        }

        public CallbackDetailsGeneralFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override void OnCreateViewInflated(View inflatedView, Bundle savedInstanceState)
        {
            base.OnCreateViewInflated(inflatedView, savedInstanceState);

            // Header bindings and tag chip setup happen in the handler, each time the recycler
            // view binds its header view holder.
            inflatedView.FindViewById<MvxAdvancedNonExpandableRecyclerView>(Resource.Id.visitorDetail_recyclerView).MvxHeaderViewHolderBound += OnMvxHeaderViewHolderBound;

            // Set the bindings
            var set = this.CreateBindingSet<CallbackDetailsGeneralFragment, CallLogDetailsGeneralViewModel>();
            // Pushes the view model's tag collection through the Tags setter, which hooks its
            // change events and draws the chips.
            set.Bind(this).For(v => v.Tags).To(vm => vm.CallLogDetailsViewModel.Tags);
            set.Apply();
        }

        private void SetupTagsStatusCallLogItem(View inflatedView)
        {
            // The lambda captures the header item view, so later rebuilds look up the chip group
            // inside that same view.
            chipGroupProvider = () => inflatedView.FindViewById<ChipGroup>(Resource.Id.visitorDetail_chipGroup);

            SetTags();

            inflatedView.FindViewById<Chip>(Resource.Id.visitorDetail_chipNew)
                .SetOnClickListener(new ViewClickActionWrapper(() =>
                    {
                        // Only the command is executed here; the chips change when the Tags
                        // collection changes or is replaced.
                        ViewModel.CallLogDetailsViewModel.AddTag.Execute();
                    }
                ));
        }

        public ObservableCollection<SystemTag> Tags
        {
            get => _tags;
            set
            {
                // Assigning the same instance again does nothing, so the change handler is never
                // attached twice.
                if (!ReferenceEquals(_tags, value))
                {
                    // Detaching from the old collection stops its later changes from rebuilding
                    // chips for a list that is no longer shown.
                    if (_tags != null)
                        _tags.CollectionChanged -= TagsOnCollectionChanged;

                    _tags = value;

                    if (_tags != null)
                        _tags.CollectionChanged += TagsOnCollectionChanged;


                    // Redraws for the new collection, or leaves the chips untouched when the value
                    // is null.
                    SetTags();
                }
            }
        }

        private void TagsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SetTags();
        }

        private void SetTags()
        {
            var chipGroup = chipGroupProvider?.Invoke();
            if (chipGroup != null && Tags != null)
            {
                var converter = new HexToColorValueConverter();
                var chipviewId = chipGroup.ChildCount;

                // Removes every child except the last one, which stays in place. For example, with
                // three tag chips plus the trailing chip, ChildCount is 4, and three views are
                // removed starting at index 0.
                chipGroup.RemoveViews(0, chipviewId - 1);

                /*IMPORTANT : reverse as we are adding the chip before the Last one so reversed the order
                to set the exact order as asked*/ 
                foreach (var tag in Tags.Reverse())
                {
                    // The converter turns the tag's hex colour into a value that is then cast to
                    // an Android colour for the chip background.
                    var chipColor = converter.Convert(tag.HexColor, null, null, null);

                    var chip = new Chip(chipGroup.Context)
                    {
                        CloseIconVisible = true,
                        Text = tag.Tag,
                    };

                    chip.ChipBackgroundColor = Android.Content.Res.ColorStateList.ValueOf((Android.Graphics.Color) chipColor);
                    chip.CloseIconTint = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.White);
                    chip.SetTextColor(Android.Graphics.Color.White);

                    chip.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                    chip.SetOnCloseIconClickListener(new ViewClickActionWrapper(() =>
                    {
                        // The tag text captured for this chip identifies which tag to remove.
                        ViewModel.CallLogDetailsViewModel.RemoveTag.Execute(tag.Tag);
                    }));

                    // Inserting at index 0 in reversed order leaves the tags in collection order.
                    // For tags A, B, C, C goes in first, then B before it, then A, giving A, B, C
                    // followed by the kept last child.
                    chipGroup.AddView(chip, 0);
                }
            }
        }

        private void OnMvxHeaderViewHolderBound(MvxViewHolderBoundEventArgs e)
        {
            var holder = e.Holder as MvxRecyclerViewHolder;
            var itemView = holder.ItemView;

            var picture = itemView.FindViewById<FFImageLoading.Cross.MvxCachedImageView>(Resource.Id.visitorDetail_pictureImageView);
            var visitorCountry = itemView.FindViewById<TextView>(Resource.Id.visitorDetail_countryTextView);
            var visitorLogDate = itemView.FindViewById<TextView>(Resource.Id.visitorDetail_timeTextView);
            var visitorDept = itemView.FindViewById<TextView>(Resource.Id.visitorDetail_deptTextView);
            var visitorNames = itemView.FindViewById<TextView>(Resource.Id.visitorDetail_namesTextView);
            var cvCurentVisitor = itemView.FindViewById(Resource.Id.visitorDetail_cardView);
            var visitorStatus = itemView.FindViewById<TextView>(Resource.Id.visitorDetail_status);

            // The bindings take the holder's binding context as their source, typed here as the
            // fragment's view model.
            var set = holder.CreateBindingSet<MvxRecyclerViewHolder, CallLogDetailsGeneralViewModel>();
            set.Bind(picture).For(v => v.ImagePath).To(vm => vm.CallLogDetailsViewModel.CallLog.CountryCode).WithConversion(new CountryCodeToFlagUrlValueConverter());
            set.Bind(visitorCountry).To(vm => vm.CallLogDetailsViewModel.CallLog.Timestamp).WithConversion(new DateTimeToTextValueConverter());
            set.Bind(visitorLogDate).To(vm => vm.CallLogDetailsViewModel.CallLog.DepartmentName);
            set.Bind(visitorDept).To(vm => vm.CallLogDetailsViewModel.CallLog.Title);
            set.Bind(visitorNames).To(vm => vm.CallLogDetailsViewModel.CallLog.Subtitle);
            set.Bind(cvCurentVisitor).For("BackgroundDrawableId").To(vm => vm.CallLogDetailsViewModel.CallLog.Status).WithConversion(new WELVIZO.Droid.Common.ValueConverters.CallLogStatusToRibbonDrawableValueConverter());
            set.Bind(visitorStatus).For(v => v.BindTextFormatted()).To(vm => vm.CallLogDetailsViewModel.CallLog).WithConversion(new WELVIZO.Droid.Common.ValueConverters.CallLogToTextFormatedStatusValueConverter());
            set.Apply();

            // Runs after the bindings so the chip group of this item view is known and the current
            // tags are drawn into it.
            SetupTagsStatusCallLogItem(e.Holder.ItemView);
        }
    }
}
