/*
 * OnSdk runs one of two actions depending on whether the device's API level reaches a given one.
 * GetAllFragments lazily walks a support FragmentManager's fragments depth-first, yielding each
 * fragment before its child fragments.
 */
using Android.App;
using Android.OS;
using Android.Provider;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using WELVIZO.Model.ServiceObjects.Tickets;
using Java.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WELVIZO.Droid.Common.Extensions
{
    public static class AndroidExtensions
    {
        /// <summary>
        /// The comparison uses &gt;=, so a device exactly at apiLevel runs onOrAfterApi. A null
        /// onOrAfterApi is simply skipped.
        /// </summary>
        public static void OnSdk(BuildVersionCodes apiLevel, Action beforeApi, Action onOrAfterApi)
        {
            if (Build.VERSION.SdkInt >= apiLevel)
            {
                onOrAfterApi?.Invoke();
            }
            else
            {
                beforeApi();
            }
        }

        /// <summary>
        /// The walk is pre-order: fragment A, then A's children recursively, then the next
        /// top-level fragment. A null or empty manager yields nothing, and a null fragment is still
        /// yielded but has no children.
        /// </summary>
        public static IEnumerable<Android.Support.V4.App.Fragment> GetAllFragments(this Android.Support.V4.App.FragmentManager supportFragmentManager)
        {
            if (supportFragmentManager == null)
            {
                yield break;
            }

            if (supportFragmentManager.Fragments == null || !supportFragmentManager.Fragments.Any())
            {
                yield break;
            }

            foreach (var fragment in supportFragmentManager.Fragments)
            {
                yield return fragment;

                var childs = fragment?.ChildFragmentManager?.GetAllFragments();
                if (childs != null && childs.Any())
                {
                    foreach (var child in childs)
                    {
                        yield return child;
                    }
                }
            }
        }
    }
}
