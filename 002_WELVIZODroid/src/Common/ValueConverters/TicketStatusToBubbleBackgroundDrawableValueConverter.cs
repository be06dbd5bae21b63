/*
 * Maps a ticket status to its bubble drawable name; each of the six handled statuses has its own
 * bubble, for example WaitingForResponse gives "bubble_waiting_for_response".
 */
using System;
using System.Globalization;
using WELVIZO.Model.ServiceObjects.Tickets;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters
{
    public class TicketStatusToBubbleBackgroundDrawableValueConverter : MvxValueConverter<TicketStatus, string>
    {
        protected override string Convert(TicketStatus value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case TicketStatus.Open:
                    return "bubble_open";
                case TicketStatus.Closed:
                    return "bubble_closed";
                case TicketStatus.Working:
                    return "bubble_working";
                case TicketStatus.WaitingForResponse:
                    return "bubble_waiting_for_response";
                case TicketStatus.ResponseReceived:
                    return "bubble_response_received";
                case TicketStatus.CommentAdded:
                    return "bubble_comment_added";
                // Any other status goes to the base converter's Convert, so this converter names
                // no fallback drawable of its own.
                default:
                    return base.Convert(value, targetType, parameter, culture);
            }
        }
    }
}
