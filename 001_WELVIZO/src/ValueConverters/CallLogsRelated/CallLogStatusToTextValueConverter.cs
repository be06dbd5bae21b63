/*
 * Gives the fixed English label shown for a call log status; only the status-to-text direction is
 * implemented.
 */
using System;
using System.Globalization;
using WELVIZO.Model.ServiceObjects.CallLogs;
using MvvmCross.Converters;

namespace WELVIZO.ValueConverters.CallLogsRelated
{
    public class CallLogStatusToTextValueConverter : MvxValueConverter<CallLogStatus, string>
    {
        protected override string Convert(CallLogStatus value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case CallLogStatus.Open:
                    return "Open";
                case CallLogStatus.Assigned:
                    return "Assigned";
                case CallLogStatus.Escalated:
                    return "Escalated";
                case CallLogStatus.Closed:
                    return "Closed";
                // Any value without a case above reads as "Pending", a label that none of the
                // named statuses produces.
                default:
                    return "Pending";
            }
        }
    }
}
