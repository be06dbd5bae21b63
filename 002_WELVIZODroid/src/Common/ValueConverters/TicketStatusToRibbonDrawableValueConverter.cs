/*
 * Maps a ticket status to its ribbon drawable name, with the same six cases as the bubble
 * converter but using ribbon_ names, for example Closed gives "ribbon_closed".
 */
using System;
using System.Globalization;
using WELVIZO.Model.ServiceObjects.Tickets;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters
{
    public class TicketStatusToRibbonDrawableValueConverter : MvxValueConverter<TicketStatus, string>
    {
        protected override string Convert(TicketStatus value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case TicketStatus.Open:
                    return "ribbon_open";
                case TicketStatus.Closed:
                    return "ribbon_closed";
                case TicketStatus.Working:
                    return "ribbon_working";
                case TicketStatus.WaitingForResponse:
                    return "ribbon_waiting_for_response";
                case TicketStatus.ResponseReceived:
                    return "ribbon_response_received";
                case TicketStatus.CommentAdded:
                    return "ribbon_comment_added";
                // Any other status goes to the base converter's Convert, so this converter names
                // no fallback drawable of its own.
                default:
                    return base.Convert(value, targetType, parameter, culture);
            }
        }
    }
}
