// Stand-in for MvvmCross's Android layer (MvvmCross.Platforms.Android.Presenters.Attributes): only the members WELVIZO calls.
using System;
using MvvmCross.Presenters.Attributes;

namespace MvvmCross.Platforms.Android.Presenters.Attributes
{
    public enum MvxPopBackStack
    {
        Default = 0,
        Inclusive = 1
    }

    /// <summary>
    /// This stub's attribute declares no members of its own, unlike MvvmCross's activity
    /// presentation attribute, which also carries options such as Extras.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MvxActivityPresentationAttribute : MvxBasePresentationAttribute
    {
    }

    // Animations left at int.MinValue are not set.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MvxFragmentPresentationAttribute : MvxBasePresentationAttribute
    {
        public MvxFragmentPresentationAttribute(
            Type activityHostViewModelType = null,
            int fragmentContentId = global::Android.Resource.Id.Content,
            bool addToBackStack = false,
            int enterAnimation = int.MinValue,
            int exitAnimation = int.MinValue,
            int popEnterAnimation = int.MinValue,
            int popExitAnimation = int.MinValue,
            int transitionStyle = int.MinValue,
            Type fragmentHostViewType = null,
            bool isCacheableFragment = false,
            string tag = null,
            string popBackStackImmediateName = "",
            MvxPopBackStack popBackStackImmediateFlag = MvxPopBackStack.Inclusive)
        {
            ActivityHostViewModelType = activityHostViewModelType;
            FragmentContentId = fragmentContentId;
            AddToBackStack = addToBackStack;
            EnterAnimation = enterAnimation;
            ExitAnimation = exitAnimation;
            PopEnterAnimation = popEnterAnimation;
            PopExitAnimation = popExitAnimation;
            TransitionStyle = transitionStyle;
            FragmentHostViewType = fragmentHostViewType;
            IsCacheableFragment = isCacheableFragment;
            Tag = tag;
            PopBackStackImmediateName = popBackStackImmediateName;
            PopBackStackImmediateFlag = popBackStackImmediateFlag;
        }

        public Type ActivityHostViewModelType { get; set; }

        public int FragmentContentId { get; set; }

        public bool AddToBackStack { get; set; }

        public int EnterAnimation { get; set; }

        public int ExitAnimation { get; set; }

        public int PopEnterAnimation { get; set; }

        public int PopExitAnimation { get; set; }

        public int TransitionStyle { get; set; }

        public Type FragmentHostViewType { get; set; }

        public bool IsCacheableFragment { get; set; }

        public string Tag { get; set; }

        public string PopBackStackImmediateName { get; set; }

        public MvxPopBackStack PopBackStackImmediateFlag { get; set; }
    }
}
