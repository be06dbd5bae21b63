/*
 * Declares a Preserve attribute whose AllMembers defaults to true, and marks an empty static class
 * with it.
 */
using System;
using Android.Widget;
using Android.Views;
using Android.Runtime;
using Android.Text;

namespace WELVIZO.Droid
{
	public class PreserveAttribute : System.Attribute
	{
		public bool AllMembers = true;

		public bool Conditional;
	}

	[Preserve]
	public static class LinkerPreserve
	{
		static LinkerPreserve()
		{
		}
	}
}
