/*
 * Wraps a shared CallLogDetailsViewModel for the Android call log details screen and tracks which
 * of three tabs is chosen. Each lifecycle call it receives, from Prepare through the view
 * callbacks to Dispose, runs the base step first and then forwards the same call to the wrapped
 * view model, so the inner one follows the screen's lifecycle. IsLoading or CallLog changes on the
 * inner view model are raised here again as changes to CallLogDetailsViewModel and CallLog. Tab
 * choice flows from FilterSelected into SelectedIndex, which keeps the IsSelected flags in Filters
 * in step with the index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using WELVIZO.Commands;
using WELVIZO.Model.ServiceObjects.ResponseResults;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.CallLogs;

namespace WELVIZO.Droid.ViewModels
{
    public class CallLogDetailsStubViewModel : BaseApplicationMvxViewModel<CallLogDetailsResponse>
    {
        /// <summary>
        /// Starts at 0 to match Details, the only filter created with IsSelected set.
        /// </summary>
        private int _selectedIndex = 0;

        public CallLogDetailsStubViewModel(CallLogDetailsViewModel callLogDetailsViewModel)
        {
            CallLogDetailsViewModel = callLogDetailsViewModel;
            CallLogDetailsViewModel.PropertyChanged += CallLogDetailsViewModelOnPropertyChanged;
        }

        void CallLogDetailsViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CallLogDetailsViewModel.IsLoading) || e.PropertyName == nameof(CallLogDetailsViewModel.CallLog))
            {
                RaisePropertyChanged(() => CallLogDetailsViewModel);
                RaisePropertyChanged(() => CallLog);

                // Null-conditional, so nothing runs while the call log is not yet available.
                CallLog?.OnTitleSubtitleChanged();
            }
        }

        public CallLogDetailsViewModel CallLogDetailsViewModel { get; private set; }

        /// <summary>
        /// List order matters: positions 0, 1 and 2 are the SelectedIndex values for Details, Notes
        /// and History.
        /// </summary>
        public List<Filter> Filters { get; } = new List<Filter> {
             new Filter { Id = 1.ToString(), IsSelected = true, Name = "Details" },
             new Filter { Id = 2.ToString(), IsSelected = false, Name = "Notes" },
             new Filter { Id = 3.ToString(), IsSelected = false, Name = "History" } };

        public Model.ServiceObjects.CallLogs.CallLog CallLog => CallLogDetailsViewModel.CallLog;


        public override void Prepare(CallLogDetailsResponse parameter)
        {
            base.Prepare(parameter);

            CallLogDetailsViewModel.Prepare(parameter);
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            await CallLogDetailsViewModel.Initialize();
        }

        public override void Resumed()
        {
            base.Resumed();

            CallLogDetailsViewModel.Resumed();
        }

        public override void Paused()
        {
            base.Paused();

            CallLogDetailsViewModel.Paused();
        }

        public override async Task Load()
        {
            await base.Load();

            await CallLogDetailsViewModel.Load();
        }

        public override void Dispose()
        {
            base.Dispose();

            CallLogDetailsViewModel.Dispose();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            CallLogDetailsViewModel.ViewAppeared();
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            CallLogDetailsViewModel.ViewAppearing();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            CallLogDetailsViewModel.ViewDestroy(viewFinishing);
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
            CallLogDetailsViewModel.ViewDisappeared();
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            CallLogDetailsViewModel.ViewDisappearing();
        }

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                if (_selectedIndex != value)
                {
                    // The previous flag is cleared only when the old index is inside the list. The
                    // new value gets no bounds check, so it must lie between 0 and Filters.Count -
                    // 1. Example: moving from 0 to 2 clears Details, sets History and raises the
                    // change once.
                    if (Filters.Count > _selectedIndex)
                    {
                        Filters[_selectedIndex].IsSelected = false;
                    }

                    _selectedIndex = value;
                    Filters[_selectedIndex].IsSelected = true;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// A new guarded command is built on every read. A filter not found in Filters gives -1 and
        /// leaves the selection unchanged.
        /// </summary>
        public MvvmCross.Commands.MvxCommand<Filter> FilterSelected => new MvxExceptionGuardedCommand<Filter>(filter =>
        {
            var index = Filters.IndexOf(filter);

            if (index != -1)
            {
                SelectedIndex = index;
            }
        });


    }
}
