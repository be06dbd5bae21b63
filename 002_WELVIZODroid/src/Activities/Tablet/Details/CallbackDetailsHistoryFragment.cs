/*
 * Shows a call log's history on a tablet, with a header row that holds the call's details and its
 * tags as removable chips. When the list's header view holder is bound, the header views are bound
 * to the call log and the header's chip group is recorded through a provider delegate. The
 * fragment's Tags property is bound to the details view model's tag collection and listens for
 * changes to it. Every tag change, whether a new collection or an edit to the current one,
 * rebuilds the chips. If tags arrive before the header is bound, nothing is drawn until header
 * binding calls SetTags.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using FFImageLoading.Cross;
using WELVIZO.Droid.Fragments;
using WELVIZO.Droid.Extensions.ActionWrappers;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.ValueConverters;
using WELVIZO.ValueConverters.VisitorsRelated;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Converters;
using Android.Support.Design.Chip;
using System.Collections.ObjectModel;
using MvvmCross.AdvancedRecyclerView;
using WELVIZO.Droid.Common.ValueConverters;
using MvvmCross.Platforms.Android.Binding;

namespace WELVIZO.Droid.Activities.Tablet.Details
{
    public class CallbackDetailsHistoryFragment : BaseMvxFragment<WELVIZO.ViewModels.Tablet.CallLog.CallLogDetailsHistoryViewModel, string>
    {
        /// <summary>
        /// Returns the chip group of the most recently bound header; it stays null until the first
        /// header bind, so SetTags does nothing before then.
        /// </summary>
        private Func<ChipGroup> chipGroupProvider;
        /// <summary>
        /// Collection currently being listened to; kept so the handler can be detached when the
        /// binding supplies a new one.
        /// </summary>
        private ObservableCollection<SystemTag> _tags;

        public CallbackDetailsHistoryFragment() : base(Resource.Layout.callback_detail_history_item_tablet)
        {
        }

        public CallbackDetailsHistoryFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(
            javaReference, transfer)
        {
        }

        protected override void OnCreateViewInflated(View inflatedView, Bundle savedInstanceState)
        {
            base.OnCreateViewInflated(inflatedView, savedInstanceState);

            // Header binding runs each time the recycler view binds its header holder, so
            // rebinding repeats this whole setup on the new holder.
            inflatedView.FindViewById<MvxAdvancedNonExpandableRecyclerView>(Resource.Id.rv_list)
                .MvxHeaderViewHolderBound += (e) =>
                {
                    // Header holders of any other type are left unbound.
                    if (!(e.Holder is MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerViewHolder holder))
                        return;

                    // Binding paths below resolve against the holder's data context, typed as the
                    // general details view model.
                    var itemView = holder.ItemView;

                    //binding
                    var set = holder.CreateBindingSet<MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerViewHolder,
                        WELVIZO.ViewModels.Tablet.CallLog.CallLogDetailsGeneralViewModel>();

                    var imgCountry = itemView.FindViewById<MvxCachedImageView>(Resource.Id.imgCountry);
                    var date = itemView.FindViewById<TextView>(Resource.Id.date);
                    var department = itemView.FindViewById<TextView>(Resource.Id.department);
                    var hour = itemView.FindViewById<TextView>(Resource.Id.hour);
                    var visitorName = itemView.FindViewById<TextView>(Resource.Id.visitorName);
                    var ribbon = itemView.FindViewById(Resource.Id.ribbon);
                    var userName = itemView.FindViewById<TextView>(Resource.Id.userName);

                    set.Bind(imgCountry).For(x => x.ImagePath).To(x => x.CallLogDetailsViewModel.CallLog.CountryCode)
                        .WithConversion(new CountryCodeToFlagUrlValueConverter());
                    set.Bind(date).To(x => x.CallLogDetailsViewModel.CallLog.Timestamp)
                        .WithConversion(new DateTimeToTextValueConverter());
                    set.Bind(department).To(x => x.CallLogDetailsViewModel.CallLog.DepartmentName);
                    set.Bind(hour).To(x => x.CallLogDetailsViewModel.CallLog.Title);
                    set.Bind(visitorName).To(x => x.CallLogDetailsViewModel.CallLog.Subtitle);
                    // Targets the ribbon by the property name "BackgroundDrawableId", with the
                    // call status mapped to a drawable by the converter.
                    set.Bind(ribbon).For("BackgroundDrawableId")
                        .To(x => x.CallLogDetailsViewModel.CallLog.Status)
                        .WithConversion(new CallLogStatusToRibbonDrawableValueConverter());
                    // Binds the whole call log rather than one field, so the converter can build
                    // formatted status text from several of its values.
                    set.Bind(userName).For(x => x.BindTextFormatted())
                        .To(x => x.CallLogDetailsViewModel.CallLog)
                        .WithConversion(new CallLogToTextFormatedStatusValueConverter());

                    set.Apply();
                    // Runs after the bindings are applied, so the chip group is found in the same
                    // header view that was just bound.
                    SetupTagsStatusCallLogItem(holder.ItemView);
                };
            
            var fragmentSet = this.CreateBindingSet<CallbackDetailsHistoryFragment, WELVIZO.ViewModels.Tablet.CallLog.CallLogDetailsHistoryViewModel>();
            
            // Pushing Tags through the binding runs the setter below, which hooks up change
            // tracking and redraws the chips.
            fragmentSet.Bind(this).For(x => x.Tags).To(x=>x.CallLogDetailsViewModel.Tags);
            
            fragmentSet.Apply();
            
        }

        private void SetupTagsStatusCallLogItem(View inflatedView)
        {
            // Captures this header's view, replacing any earlier provider, so later tag changes
            // draw into the latest header.
            chipGroupProvider = () => inflatedView.FindViewById<ChipGroup>(Resource.Id.chip_group);
            SetTags();

            // The add chip only runs the command; new chips appear when the tag collection
            // changes.
            inflatedView.FindViewById<Chip>(Resource.Id.addButton).SetOnClickListener(new ViewClickActionWrapper(() =>
            {
                ViewModel.CallLogDetailsViewModel.AddTag
                    .Execute();
            }));
        }

        public ObservableCollection<SystemTag> Tags
        {
            get => _tags;
            set
            {
                // Assigning the same instance again does nothing, so the handler is never attached
                // twice.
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
                    // Redraws even when the new value is null; SetTags then leaves the chips as
                    // they are.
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
            // Null until a header has been bound, which skips drawing.
            var chipGroup = chipGroupProvider?.Invoke();
            if (chipGroup != null && Tags != null)
            {

                HexToColorValueConverter hexToColorValueConverter = new HexToColorValueConverter();
                int count = chipGroup.ChildCount;
                // Removes all children but the last one, which stays at the end of the group. With
                // four children, three are removed and one remains.
                chipGroup.RemoveViews(0, count - 1);

                // Tags are walked in reverse and each is inserted at index 0, so the final order
                // matches Tags. For A, B, C the group goes to [C, last], then [B, C, last], then
                // [A, B, C, last].
                foreach (var tag in Tags.Reverse())
                {

                    // The converter result is cast to Color just below.
                    var colorHex = hexToColorValueConverter.Convert(tag.HexColor, null, null, null);

                    var chip = new Chip(chipGroup.Context)
                    {
                        Text = tag.Tag,
                        ChipBackgroundColor = ColorStateList.ValueOf((Color) colorHex),
                        CloseIconTint = ColorStateList.ValueOf(global::Android.Graphics.Color.White),
                        CloseIconVisible = true,
                        LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent,
                            ViewGroup.LayoutParams.WrapContent)
                    };
                    chip.SetTextColor(global::Android.Graphics.Color.White);
                    // Each chip captures its own tag, so closing it passes that tag's text to the
                    // remove command.
                    chip.SetOnCloseIconClickListener(new ViewClickActionWrapper(() =>
                    {
                        ViewModel.CallLogDetailsViewModel.RemoveTag
                            .Execute(tag.Tag);
                    }));

                    chipGroup.AddView(chip, 0);
                }
            }
        }
    }
}
