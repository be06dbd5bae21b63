/*
 * Picks the badge color for a ticket status from ApplicationColorResources. MvxColorValueConverter
 * turns it into the platform color. The cases line up with the labels of
 * TicketStatusToTextValueConverter.
 */
using System.Drawing;
using System.Globalization;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.Resources;
using MvvmCross.Plugin.Color;

namespace WELVIZO.ValueConverters.TicketsRelated
{
    public class TicketStatusToColorValueConverter : MvxColorValueConverter<TicketStatus>
    {
        protected override Color Convert(TicketStatus value, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case TicketStatus.Closed:
                    return ApplicationColorResources.TicketStatusClosed;
                case TicketStatus.Working:
                    return ApplicationColorResources.TicketStatusWorking;
                // The two feedback states use the resources named for "response", matching the
                // "Waiting for response" and "Response received" labels.
                case TicketStatus.WaitingForFeedback:
                    return ApplicationColorResources.TicketStatusWaitingForResponse;
                case TicketStatus.FeedbackReceived:
                    return ApplicationColorResources.TicketStatusResponseReceived;
                case TicketStatus.CommentAdded:
                    return ApplicationColorResources.TicketStatusCommentAdded;
                // Any value without a case above shares the TicketStatusOpen color.
                default:
                    return ApplicationColorResources.TicketStatusOpen;
            }
        }
    }
}
