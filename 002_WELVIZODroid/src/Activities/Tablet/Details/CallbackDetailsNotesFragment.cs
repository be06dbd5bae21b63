/*
 * Shows a call log's notes list on tablets. A header above the list shows the call's flag, title,
 * date, department, subtitle, status ribbon and status text, plus a row of removable tag chips.
 * The Tags property is bound to the details view model's tag collection and redraws the chips when
 * the collection is replaced or changes. SetTags is reached both from that property and from
 * header binding, and does nothing until the chip group provider and the tags both exist, so
 * either may arrive first.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.OS;
using Android.Support.Design.Chip;
using MvvmCross.AdvancedRecyclerView;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Droid.Support.V7.RecyclerView.Model;
using MvvmCross.Platforms.Android.Binding;
using WELVIZO.Droid.Common.ValueConverters;
using WELVIZO.Droid.Extensions.ActionWrappers;
using WELVIZO.Droid.Fragments;
using WELVIZO.ValueConverters;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.ValueConverters.VisitorsRelated;
using WELVIZO.ViewModels.Tablet.CallLog;
using DateTimeToTextValueConverter = WELVIZO.ValueConverters.DateTimeToTextValueConverter;
using FFImageLoading.Cross;
using SystemTag = WELVIZO.Model.ServiceObjects.CallLogs.SystemTag;
using ViewGroup = Android.Views.ViewGroup;
using Chip = Android.Support.Design.Chip.Chip;

namespace WELVIZO.Droid.Activities.Tablet.Details
{
    public class CallbackDetailsNotesFragment : BaseMvxFragment<CallLogDetailsNotesViewModel, string>
    {
        /// <summary>
        /// Set when the header is bound. It looks up the chip group in that header's view again on
        /// each call.
        /// </summary>
        private Func<ChipGroup> chipGroupProvider;
        private ObservableCollection<SystemTag> _tags;

        public CallbackDetailsNotesFragment() : base(Resource.Layout.tablet_callbackdetails_notes_fragment)
        {
        }

        public CallbackDetailsNotesFragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(
            javaReference, transfer)
        {
        }

        protected override void OnCreateViewInflated(View inflatedView, Bundle savedInstanceState)
        {
            base.OnCreateViewInflated(inflatedView, savedInstanceState);
            // The header views live inside the recycler view, so their bindings and the chip setup
            // wait until the header holder is bound.
            inflatedView.FindViewById<MvxAdvancedNonExpandableRecyclerView>(Resource.Id.recyclerView).MvxHeaderViewHolderBound += OnHeaderViewHolderBound;

            var set = this.CreateBindingSet<CallbackDetailsNotesFragment, CallLogDetailsNotesViewModel>();
            set.Bind(this).For(x => x.Tags).To(x => x.CallLogDetailsViewModel.Tags);
            set.Apply();
        }

        private void SetupTagsStatusCallLogItem(View inflatedView)
        {
            chipGroupProvider = () => inflatedView.FindViewById<ChipGroup>(Resource.Id.chipGroup);
            // Drawing right after setting the provider covers tags that were bound before the
            // header existed.
            SetTags();
            inflatedView.FindViewById<Chip>(Resource.Id.addTagChip).SetOnClickListener(new ViewClickActionWrapper(() => ViewModel.CallLogDetailsViewModel.AddTag.Execute()));
        }

        public ObservableCollection<SystemTag> Tags
        {
            get => _tags;
            set
            {
                // Moves the CollectionChanged subscription from the old collection to the new one,
                // so edits to a replaced collection no longer redraw the chips. It then draws the
                // new contents.
                if (_tags != value)
                {
                    if (_tags != null)
                    {
                        _tags.CollectionChanged -= TagsOnCollectionChanged;
                    }
                    _tags = value;
                    if (_tags != null)
                    {
                        _tags.CollectionChanged += TagsOnCollectionChanged;
                    }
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
                var childCount = chipGroup.ChildCount;
                // Removes childCount - 1 children starting at index 0, so the last child stays.
                // With four children, the first three are removed and the fourth is kept.
                chipGroup.RemoveViews(0, childCount - 1);
                // Each chip is inserted at index 0 while walking the tags in reverse, so the final
                // order follows Tags. For A, B, C the group becomes A, B, C, then the kept child.
                foreach (var tag in Tags.Reverse())
                {
                    // The converter turns the tag's hex string into a value that is cast to Color
                    // for the chip background. The text and close icon are white on it.
                    var color = converter.Convert(tag.HexColor, null, null, null);
                    var newChip = new Chip(chipGroup.Context) {CloseIconVisible = true};
                    newChip.Text = tag.Tag;
                    newChip.ChipBackgroundColor = Android.Content.Res.ColorStateList.ValueOf((Color) color);
                    newChip.CloseIconTint = Android.Content.Res.ColorStateList.ValueOf(Color.White);
                    newChip.SetTextColor(Color.White);
                    newChip.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent,
                        ViewGroup.LayoutParams.WrapContent);
                    // The close icon runs RemoveTag with this chip's own tag text, captured per
                    // loop iteration.
                    newChip.SetOnCloseIconClickListener(new ViewClickActionWrapper(() => ViewModel.CallLogDetailsViewModel.RemoveTag.Execute(tag.Tag)));
                    chipGroup.AddView(newChip, 0);
                }
            }
        }

        private void OnHeaderViewHolderBound(MvxViewHolderBoundEventArgs e)
        {
            var holder = e.Holder as MvxRecyclerViewHolder;
            var itemView = holder.ItemView;
            var cachedImageView = itemView.FindViewById<MvxCachedImageView>(Resource.Id.callbackDetails_countryFlag);
            var nameAccomountTextView = itemView.FindViewById<TextView>(Resource.Id.callbackDetails_title);
            var dateTextView = itemView.FindViewById<TextView>(Resource.Id.callbackDetails_date);
            var queueTextView = itemView.FindViewById<TextView>(Resource.Id.callbackDetails_subtitle);
            var agentTextView = itemView.FindViewById<TextView>(Resource.Id.callbackDetails_description);
            var barView = itemView.FindViewById(Resource.Id.callbackDetails_barView);
            var statusTextView = itemView.FindViewById<TextView>(Resource.Id.callbackDetails_status);
            // The bindings resolve against the holder's binding context, typed as
            // CallLogDetailsGeneralViewModel. Every path reaches the call log through
            // CallLogDetailsViewModel.
            var set = holder.CreateBindingSet<MvxRecyclerViewHolder, CallLogDetailsGeneralViewModel>();

            set.Bind(cachedImageView)
                .For(view => view.ImagePath)
                .To(viewModel => viewModel.CallLogDetailsViewModel.CallLog.CountryCode)
                .WithConversion(new CountryCodeToFlagUrlValueConverter(), null);


            set.Bind(nameAccomountTextView).To(x => x.CallLogDetailsViewModel.CallLog.Title);
            set.Bind(dateTextView)
                .To(x => x.CallLogDetailsViewModel.CallLog.Timestamp).WithConversion(new DateTimeToTextValueConverter(), null);
            set.Bind(queueTextView).To(x => x.CallLogDetailsViewModel.CallLog.DepartmentName);
            set.Bind(agentTextView).To(x => x.CallLogDetailsViewModel.CallLog.Subtitle);

            // The bar's background drawable is picked by a converter from the call log's status.
            set.Bind(barView).For("BackgroundDrawableId").To(x => x.CallLogDetailsViewModel.CallLog.Status)
                .WithConversion(new CallLogStatusToRibbonDrawableValueConverter(), null);
            // Bound to the whole CallLog rather than one property, so the converter receives the
            // entire call log to build the formatted status text.
            set.Bind(statusTextView).For(v => v.TextFormatted)
                .To(x => x.CallLogDetailsViewModel.CallLog)
                .WithConversion(new CallLogToTextFormatedStatusValueConverter(), null);
            set.Apply();

            SetupTagsStatusCallLogItem(e.Holder.ItemView);
        }
    }
}
