/*
 * Android screen for picking a knowledge-base article to share into a chat, bound to
 * ShareKnowledgeArticleLinkViewModel and opened with a string. OnCreateView builds a tab
 * controller with one ShareKnowledgeArticleListFragment per filter. It then binds the controller's
 * filter list and selected tab to the view model, and sends each change of the search box to the
 * view model's search command. A CloseShareArticleMessage from the messenger closes the screen.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using WELVIZO.Droid.Activities.Base;
using WELVIZO.Droid.Fragments.Knowledge;
using WELVIZO.Droid.ViewControllers.TabsNavigationController;
using WELVIZO.Messenging.Messages.Chat;
using WELVIZO.Messenging.Observers;
using WELVIZO.Messenging.Observers.Base;
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects.Knowledge;
using WELVIZO.ViewModels.Knowledge;
using MvvmCross.Binding.BindingContext;

namespace WELVIZO.Droid.Activities
{
    /// <summary>
    /// Picks a knowledge-base article whose link goes into the chat: one list of articles per
    /// saved filter, searched all at once.
    /// </summary>
    [Register("com.melnetra.welvizo.activities.ShareKnowledgeArticleActivity")]
    [Activity(
        WindowSoftInputMode = SoftInput.AdjustResize,
        Theme = "@style/mainActivityTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class ShareKnowledgeArticleActivity : BaseApplicationMvxActivity<ShareKnowledgeArticleLinkViewModel, string>
    {
        public ShareKnowledgeArticleActivity()
        {
        }

        public ShareKnowledgeArticleActivity(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
        {
        }

        public override int LayoutId => Resource.Layout.activity_share_knowledge_article;

        protected override void OnCreateView(Bundle bundle)
        {
            base.OnCreateView(bundle);
            // The generic arguments tie the tabs to the screen's view model, the fragment shown in
            // each tab, the list view model behind that fragment and the type of its rows.
            var navigationController = new FilterNavigationViewControllerBuilder<ShareKnowledgeArticleLinkViewModel, ShareKnowledgeArticleListFragment, ShareKnowledgeArticleLinkListViewModel, LoadableItemViewModel<KnowledgeItem>>()
                .BuildFilterNavigationController(this, SupportFragmentManager);
            // The view model is set before the tabs are inflated into main_content and before the
            // bindings below are applied.
            navigationController.ViewModel = ViewModel;
            navigationController.OnFilteredFragmentTabInflated(FindViewById(Resource.Id.main_content));
            var set = this.CreateBindingSet<ShareKnowledgeArticleActivity, ShareKnowledgeArticleLinkViewModel>();
            // The bindings set up here take effect only once Apply is called.
            set.Bind(navigationController).For(x => x.SelectedFilterIndex).To(x => x.SelectedFilterIndex);
            set.Bind(navigationController).For(x => x.Filters).To(x => x.Filters);
            set.Apply();
            // args.Text can be null, and in that case the search command receives null rather than
            // an empty string.
            FindViewById<EditText>(Resource.Id.shareArticleSearch).TextChanged += (sender, args) => ViewModel.SearchCommand.Execute(args.Text?.ToString());
        }

        protected override IEnumerable<IMvxMessageObserver> GetMessageObservers()
        {
            foreach (var observer in base.GetMessageObservers())
            {
                yield return observer;
            }

            // A shared link closes the picker; the chat takes the link.
            yield return new InvokeActionMessageObserver<CloseShareArticleMessage>(msg => ViewModel.Close());
        }
    }
}
