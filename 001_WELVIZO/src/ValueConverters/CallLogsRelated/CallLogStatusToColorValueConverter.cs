/*
 * Maps each call log status to a color from ApplicationColorResources for bindings.
 * MvxColorValueConverter turns the returned System.Drawing.Color into the platform color.
 */
using System.Drawing;
using System.Globalization;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.Resources;
using MvvmCross.Plugin.Color;

namespace WELVIZO.ValueConverters.CallLogsRelated
{
    public class CallLogStatusToColorValueConverter : MvxColorValueConverter<CallLogStatus>
    {
        protected override Color Convert(CallLogStatus value, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case CallLogStatus.Open:
                    return ApplicationColorResources.Open;
                case CallLogStatus.Assigned:
                    return ApplicationColorResources.Assigned;
                case CallLogStatus.Escalated:
                    return ApplicationColorResources.Escalated;
                case CallLogStatus.Closed:
                    return ApplicationColorResources.Closed;
                // Any status value without a case above, including an undefined enum value, is
                // drawn in OfflineColor.
                default:
                    return ApplicationColorResources.OfflineColor;
            }
        }
    }
}
