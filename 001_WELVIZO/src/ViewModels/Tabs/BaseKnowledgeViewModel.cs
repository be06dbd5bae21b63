/*
 * Knowledge tab built over several filter lists, where only the selected list shows results. The
 * search command hands the word to the hidden lists as RecentSearchWord and runs it on the
 * selected one. A change of filter reloads the selected list. Filters are cached under the FAQ
 * key. KnowledgeTabViewModel is the concrete tab, and closing it shows the tab bar again.
 */
using System;
using System.Linq;
using WELVIZO.Commands;
using WELVIZO.ViewModels.Tickets.Filter;
using WELVIZO.Configuration.Constants;
using WELVIZO.Hints;
using WELVIZO.Model;
using WELVIZO.ViewModels.Tickets;
using WELVIZO.ViewModels.Knowledge;
using WELVIZO.ViewModels.Tabs.Filter;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels.Tabs
{
    public class BaseKnowledgeViewModel<TListViewModel> : BaseFilterTabViewModel<TListViewModel, LoadableItemViewModel<Model.ServiceObjects.Knowledge.KnowledgeItem>> where TListViewModel : KnowledgeListViewModel
    {
        public MvxCommand FiltersMaintenceCommand => new MvxExceptionGuardedCommand(() =>
        {
            ShowViewModel<KnowledgeFilterListViewModel>();
        });
        public MvxCommand<string> SearchCommand => new MvxExceptionGuardedCommand<string>(x =>
        {
            // A null word is turned into an empty string, so the hidden lists store "" instead of
            // null.
            x = x ?? string.Empty;
            foreach (var listViewModel in FilterLists.Where(y => y != SelectedViewModel))
            {
                listViewModel.RecentSearchWord = x;
            }
            SelectedViewModel.OnSearch(x);
        });

        protected override async void OnSelectedFilterChanged()
        {
            base.OnSelectedFilterChanged();
            if (SelectedViewModel != null)
            {
                // The reload is awaited only after the base filter handling has run.
                await SelectedViewModel.ReloadData();
            }
        }
        protected override string FilterCacheKey => AkavacheKeys.FAQFiltersCacheKey;
        public override MvxCommand PickFilterCommand => new MvxExceptionGuardedCommand(() => ShowViewModel<PickFilterViewModel>());
    }

    public class KnowledgeTabViewModel : BaseKnowledgeViewModel<KnowledgeListViewModel>
    {
        public override async void Close()
        {
            await PresentationChange(new ChangeTabBarStateHint { IsVisible = true });
        }
    }
}
