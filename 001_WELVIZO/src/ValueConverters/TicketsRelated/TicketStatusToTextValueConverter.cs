/*
 * Gives the fixed English label shown for a ticket status; only the status-to-text direction is
 * implemented.
 */
using System;
using System.Globalization;
using WELVIZO.Model.ServiceObjects.Tickets;
using MvvmCross.Converters;

namespace WELVIZO.ValueConverters.TicketsRelated
{
    public class TicketStatusToTextValueConverter : MvxValueConverter<TicketStatus, string>
    {
        protected override string Convert(TicketStatus value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case TicketStatus.Closed:
                    return "Closed";
                case TicketStatus.Working:
                    return "Working";
                // The feedback states read as "response" to the operator.
                case TicketStatus.WaitingForFeedback:
                    return "Waiting for response";
                case TicketStatus.FeedbackReceived:
                    return "Response received";
                case TicketStatus.CommentAdded:
                    return "Comment added";
                // Any value without a case above reads as "Open", matching the color converter's
                // fallback.
                default:
                    return "Open";
            }
        }
    }
}
