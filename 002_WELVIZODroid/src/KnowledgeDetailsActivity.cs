/*
 * Hosts the knowledge-details screen as a portrait-only activity bound to
 * KnowledgeDetailsViewModel. It inflates the layout named by LayoutId, moves the toolbar area
 * clear of the status bar and titles the toolbar, and it closes itself when the toolbar's home
 * button is pressed.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using WELVIZO.Droid.Extensions;
using WELVIZO.Model;
using WELVIZO.ViewModels.Knowledge;
using WELVIZO.Resources;
using WELVIZO.ViewModels.Chat;
using WELVIZO.ViewModels.Menu;
using WELVIZO.ViewModels.Visitors;
using WELVIZO.Droid.Activities.Base;
using Android.Views;
using Autofac;

namespace WELVIZO.Droid
{
    /// <summary>
    /// Fixes the Java class name of this activity, so Android refers to it by that name and not by
    /// a generated one.
    /// </summary>
    [Register("com.melnetra.welvizo.activities.KnowledgeDetailsActivity")]
    [Activity
        (ScreenOrientation=ScreenOrientation.Portrait, 
        WindowSoftInputMode = SoftInput.AdjustPan, Theme ="@style/mainActivityTheme"
    )]
    public class KnowledgeDetailsActivity : BaseApplicationMvxActivity<KnowledgeDetailsViewModel, KnowledgeDetailsNavigationData>
    {
        public KnowledgeDetailsActivity()
        {
        }

        /// <summary>
        /// The Xamarin runtime calls this constructor when it wraps an existing Java instance of
        /// the activity.
        /// </summary>
        public KnowledgeDetailsActivity(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
        {
        }

        public override int LayoutId => Resource.Layout.activity_knowledge_details;

        protected override void OnCreateView(Bundle bundle)
        {
            base.OnCreateView(bundle);
            SetStatusBarMargins(Resource.Id.constraintLayout_toolbar_knowledge_details);

            this.SetupToolbar(UserInterface.KnowledgeDetails_Title, Resource.Id.toolbar_knowledge_details_activity);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Android.Resource.Id.Home is the toolbar's up/home button. Returning true marks the
            // event as handled, so the base class does not also process it.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();

                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
