/*
 * Value converter whose SearchQuery is set from outside. It returns the text as a SpannableString
 * and marks every case-insensitive match of the query in the current culture.
 */
using System;
using System.Globalization;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters
{
    /// <summary>
    /// A list row's text with every occurrence of the current search query
    /// in black.
    /// </summary>
    public class SearchTextValueConverter : MvxValueConverter<string, ISpanned>
    {
        public string SearchQuery { get; set; }

        protected override ISpanned Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = new SpannableString(value ?? string.Empty);
            // A null value gives an empty span, and an empty query leaves the text unmarked.
            if (string.IsNullOrEmpty(SearchQuery) || string.IsNullOrEmpty(value))
            {
                return text;
            }

            // The search resumes after the end of each match, so matches never overlap: the query
            // "aa" in "aaaa" marks 0 to 2 and 2 to 4, never 1 to 3.
            for (var index = value.IndexOf(SearchQuery, StringComparison.CurrentCultureIgnoreCase); index >= 0;
                 index = value.IndexOf(SearchQuery, index + SearchQuery.Length, StringComparison.CurrentCultureIgnoreCase))
            {
                text.SetSpan(new ForegroundColorSpan(Color.Black), index, index + SearchQuery.Length, SpanTypes.ExclusiveExclusive);
            }

            return text;
        }
    }
}
