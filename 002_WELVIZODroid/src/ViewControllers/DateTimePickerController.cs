/*
 * Holds the date and time parts picked so far and combines them into one local DateTime. The
 * fields start at the current time. SetDate and SetTime each replace only their own parts, and
 * ResetState returns every field to now and clears CurrentPicker.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using WELVIZO.Droid.Activities.Base;
using WELVIZO.Droid.Extensions;
using WELVIZO.Droid.ViewModels;
using Java.Lang;
using Calendar = Java.Util.Calendar;
using Math = System.Math;
using Object = Java.Lang.Object;
using Orientation = Android.Content.Res.Orientation;

namespace WELVIZO.Droid.ViewControllers
{
    public class DateTimePickerController
    {
        private int _year;
        /// <summary>
        /// Month runs from 1 to 12, the same range that DateTime.Now gives and the DateTime
        /// constructor expects.
        /// </summary>
        private int _month;
        private int _day;

        private int _hour;
        private int _minute;
        
        public DateTimePickerController()
        {
            ResetState();
        }

        public TextInputEditText CurrentPicker { get; set; }

        public void ResetState()
        {
            var now = DateTime.Now;

            _year = now.Year;
            _month = now.Month;
            _day = now.Day;

            _hour = now.Hour;
            _minute = now.Minute;

            CurrentPicker = null;
        }

        public void SetDate(int year, int month, int day)
        {
            _year = year;
            _month = month;
            _day = day;
        }

        public void SetTime(int hour, int minute)
        {
            _hour = hour;
            _minute = minute;
        }

        public DateTime GetDateTime()
        {
            // Seconds are always zero. The constructor throws if the parts don't form a real date,
            // for example day 31 with month 4.
            return new DateTime(_year, _month, _day, _hour, _minute, 0, DateTimeKind.Local);
        }
    }
}
