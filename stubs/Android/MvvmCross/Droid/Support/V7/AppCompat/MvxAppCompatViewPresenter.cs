// Stand-in for MvvmCross's Android layer (MvvmCross.Droid.Support.V7.AppCompat): only the members WELVIZO calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.Support.V4.App;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;

namespace MvvmCross.Droid.Support.V7.AppCompat
{
    // Support fragments: a fragment with several presentation attributes uses the one whose host is
    // the current activity's view model (else the first). When the host activity is current the
    // fragment (its ViewModel set from the request) replaces the content of FragmentContentId in a
    // support transaction (custom animations, optional back stack, tag = attribute Tag or the
    // fragment's full type name); a dialog fragment is shown as a dialog. When it is not, the host's
    // activity is shown first and the fragment follows once that activity has started.
    public class MvxAppCompatViewPresenter : MvxAndroidViewPresenter
    {
        private readonly List<KeyValuePair<MvxFragmentPresentationAttribute, MvxViewModelRequest>> _pendingFragments
            = new List<KeyValuePair<MvxFragmentPresentationAttribute, MvxViewModelRequest>>();

        public MvxAppCompatViewPresenter(IEnumerable<Assembly> androidViewAssemblies)
            : base(androidViewAssemblies)
        {
        }

        protected FragmentManager CurrentFragmentManager => (CurrentActivity as FragmentActivity)?.SupportFragmentManager;

        public override void RegisterAttributeTypes()
        {
            base.RegisterAttributeTypes();
            // Only the fragment attribute is registered in this stub; MvvmCross's AppCompat
            // presenter also registers the dialog-fragment, view-pager and tab-layout attributes.
            AttributeTypesToActionsDictionary.Add(typeof(MvxFragmentPresentationAttribute), new MvxPresentationAttributeAction
            {
                ShowAction = (view, attribute, request) => ShowFragment(view, (MvxFragmentPresentationAttribute)attribute, request),
                CloseAction = (viewModel, attribute) => CloseFragment(viewModel, (MvxFragmentPresentationAttribute)attribute)
            });
        }

        public override MvxBasePresentationAttribute CreatePresentationAttribute(Type viewModelType, Type viewType)
        {
            if (typeof(Fragment).IsAssignableFrom(viewType))
            {
                return new MvxFragmentPresentationAttribute { ViewType = viewType, ViewModelType = viewModelType };
            }

            return base.CreatePresentationAttribute(viewModelType, viewType);
        }

        public override MvxBasePresentationAttribute GetOverridePresentationAttribute(MvxViewModelRequest request, Type viewType)
        {
            var fragmentAttributes = viewType.GetCustomAttributes<MvxFragmentPresentationAttribute>(true).ToList();
            if (fragmentAttributes.Count < 2)
            {
                return null;
            }

            var hostViewModelType = (CurrentActivity as IMvxAndroidView)?.ViewModel?.GetType();
            return fragmentAttributes.FirstOrDefault(a => a.ActivityHostViewModelType != null && a.ActivityHostViewModelType.IsAssignableFrom(hostViewModelType ?? typeof(void)))
                ?? fragmentAttributes[0];
        }

        protected virtual Task<bool> ShowFragment(Type view, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            var hostType = attribute.ActivityHostViewModelType;
            var currentViewModel = (CurrentActivity as IMvxAndroidView)?.ViewModel;
            if (hostType == null || (currentViewModel != null && hostType.IsInstanceOfType(currentViewModel)))
            {
                var fragmentManager = CurrentFragmentManager;
                if (attribute.FragmentHostViewType != null)
                {
                    fragmentManager = fragmentManager?.Fragments.FirstOrDefault(f => attribute.FragmentHostViewType.IsInstanceOfType(f))?.ChildFragmentManager ?? fragmentManager;
                }

                if (fragmentManager == null)
                {
                    return Task.FromResult(false);
                }

                PerformShowFragmentTransaction(fragmentManager, attribute, request);
                return Task.FromResult(true);
            }

            _pendingFragments.Add(new KeyValuePair<MvxFragmentPresentationAttribute, MvxViewModelRequest>(attribute, request));
            var hostRequest = new MvxViewModelRequest(hostType);
            return Show(hostRequest);
        }

        protected virtual void PerformShowFragmentTransaction(FragmentManager fragmentManager, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            var tag = attribute.Tag ?? attribute.ViewType.FullName;
            var fragment = attribute.IsCacheableFragment ? fragmentManager.FindFragmentByTag(tag) : null;
            if (fragment == null || fragment.GetType() != attribute.ViewType)
            {
                fragment = (Fragment)Activator.CreateInstance(attribute.ViewType);
            }

            if (fragment is IMvxFragmentView fragmentView)
            {
                fragmentView.ViewModel = (request as MvxViewModelInstanceRequest)?.ViewModelInstance
                    ?? ((MvxAndroidViewsContainer)AndroidViewsContainer).LoadViewModel(request, null);
            }

            var transaction = fragmentManager.BeginTransaction();
            OnBeforeFragmentChanging(transaction, fragment, attribute, request);
            if (fragment is DialogFragment dialogFragment)
            {
                dialogFragment.Show(transaction, tag);
            }
            else
            {
                if (attribute.AddToBackStack)
                {
                    transaction.AddToBackStack(tag);
                }

                transaction.Replace(attribute.FragmentContentId, fragment, tag);
                transaction.Commit();
            }

            OnFragmentChanged(transaction, fragment, attribute, request);
        }

        protected virtual void OnBeforeFragmentChanging(FragmentTransaction ft, Fragment fragment, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            if (attribute.EnterAnimation != int.MinValue && attribute.ExitAnimation != int.MinValue)
            {
                if (attribute.PopEnterAnimation != int.MinValue && attribute.PopExitAnimation != int.MinValue)
                {
                    ft.SetCustomAnimations(attribute.EnterAnimation, attribute.ExitAnimation, attribute.PopEnterAnimation, attribute.PopExitAnimation);
                }
                else
                {
                    ft.SetCustomAnimations(attribute.EnterAnimation, attribute.ExitAnimation);
                }
            }

            if (attribute.TransitionStyle != int.MinValue)
            {
                ft.SetTransition(attribute.TransitionStyle);
            }
        }

        protected virtual void OnFragmentChanged(FragmentTransaction ft, Fragment fragment, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
        }

        protected virtual void OnFragmentPopped(FragmentTransaction ft, Fragment fragment, MvxFragmentPresentationAttribute attribute)
        {
        }

        // Pops the fragment's back stack entry (PopBackStackImmediateName, else its tag) when it has
        // one, else removes it; a dialog fragment is dismissed.
        protected virtual Task<bool> CloseFragment(IMvxViewModel viewModel, MvxFragmentPresentationAttribute attribute)
        {
            var fragment = FindFragment(CurrentFragmentManager, viewModel)
                ?? LiveActivities.OfType<FragmentActivity>().Select(a => FindFragment(a.SupportFragmentManager, viewModel)).FirstOrDefault(f => f != null);
            if (fragment == null)
            {
                return Task.FromResult(false);
            }

            if (fragment is DialogFragment dialogFragment)
            {
                dialogFragment.Dismiss();
                OnFragmentPopped(null, fragment, attribute);
                return Task.FromResult(true);
            }

            var fragmentManager = fragment.FragmentManager;
            var tag = attribute.Tag ?? attribute.ViewType?.FullName ?? fragment.Tag;
            var backStackName = string.IsNullOrWhiteSpace(attribute.PopBackStackImmediateName) ? tag : attribute.PopBackStackImmediateName;
            var onBackStack = Enumerable.Range(0, fragmentManager.BackStackEntryCount).Any(i => fragmentManager.GetBackStackEntryAt(i).Name == backStackName);
            if (onBackStack)
            {
                var flags = attribute.PopBackStackImmediateFlag == MvxPopBackStack.Inclusive ? FragmentManager.PopBackStackInclusive : 0;
                fragmentManager.PopBackStackImmediate(backStackName, flags);
                OnFragmentPopped(null, fragment, attribute);
                return Task.FromResult(true);
            }

            var transaction = fragmentManager.BeginTransaction();
            transaction.Remove(fragment);
            transaction.Commit();
            OnFragmentPopped(transaction, fragment, attribute);
            return Task.FromResult(true);
        }

        protected override void OnActivityChanged(object sender, MvxActivityEventArgs args)
        {
            base.OnActivityChanged(sender, args);
            if (args.ActivityEvent != MvxActivityEvent.Started || _pendingFragments.Count == 0)
            {
                return;
            }

            var hostViewModel = (args.Activity as IMvxAndroidView)?.ViewModel;
            foreach (var pending in _pendingFragments.ToList())
            {
                if (hostViewModel != null && pending.Key.ActivityHostViewModelType.IsInstanceOfType(hostViewModel)
                    && args.Activity is FragmentActivity host)
                {
                    _pendingFragments.Remove(pending);
                    PerformShowFragmentTransaction(host.SupportFragmentManager, pending.Key, pending.Value);
                }
            }
        }

        private static Fragment FindFragment(FragmentManager fragmentManager, IMvxViewModel viewModel)
        {
            if (fragmentManager == null)
            {
                return null;
            }

            foreach (var fragment in fragmentManager.Fragments)
            {
                if ((fragment as IMvxFragmentView)?.ViewModel == viewModel)
                {
                    return fragment;
                }

                var child = fragment.Activity != null ? fragment.ChildFragmentManager : null;
                var found = FindFragment(child, viewModel);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
