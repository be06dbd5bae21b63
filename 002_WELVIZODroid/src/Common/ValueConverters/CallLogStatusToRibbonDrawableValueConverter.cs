/*
 * Maps a call log status to the name of its ribbon drawable.
 */
using System;
using System.Globalization;
using WELVIZO.Model.ServiceObjects.CallLogs;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters
{
    public class CallLogStatusToRibbonDrawableValueConverter : MvxValueConverter<CallLogStatus, string>
    {
        protected override string Convert(CallLogStatus value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any status not listed, including numeric values with no named member, falls back to
            // "ribbon_pending".
            switch (value)
            {
                case CallLogStatus.Open:
                    return "ribbon_open";
                case CallLogStatus.Assigned:
                    return "ribbon_assigned";
                case CallLogStatus.Escalated:
                    return "ribbon_escalated";
                case CallLogStatus.Closed:
                    return "ribbon_closed";
                default:
                    return "ribbon_pending";
            }
        }
    }
}
