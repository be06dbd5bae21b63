/*
 * Value converter that builds a call log's styled status line. It takes the status text from
 * CallLogStatusToTextValueConverter, colours it through CallLogStatusToColorValueConverter and
 * adds the assigned operator's name after it.
 */
using System;
using System.Globalization;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.ValueConverters.CallLogsRelated;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters
{
    /// <summary>
    /// A call-back's status in its colour, followed by the operator it is assigned to.
    /// </summary>
    public class CallLogToTextFormatedStatusValueConverter : MvxValueConverter<CallLog, ISpanned>
    {
        protected override ISpanned Convert(CallLog value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null call log gives an empty span rather than null.
            if (value == null)
            {
                return new SpannableString(string.Empty);
            }

            var status = (string)new CallLogStatusToTextValueConverter().Convert(value.Status, typeof(string), null, culture);
            // With no assigned operator, the text is just the status; otherwise the name follows
            // the status after " - ".
            var text = string.IsNullOrEmpty(value.AssignedOperatorName) ? status : $"{status} - {value.AssignedOperatorName}";
            var result = new SpannableString(text);
            var color = new CallLogStatusToColorValueConverter().Convert(value.Status, typeof(Color), null, culture);
            if (color is Color nativeColor)
            {
                // The span covers only the status, from 0 to its length, so the operator's name
                // keeps the default colour. If the colour converter returns anything other than a
                // Color, no span is set.
                result.SetSpan(new ForegroundColorSpan(nativeColor), 0, status.Length, SpanTypes.ExclusiveExclusive);
            }

            return result;
        }
    }
}
