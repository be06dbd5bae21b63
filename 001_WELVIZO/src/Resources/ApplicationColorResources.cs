/*
 * Assigns display colors to visitor, conversation, ticket and person chat states, mostly by
 * routing them through a few base colors. Editing one base color recolors every state built on it.
 * Expression-bodied getters are evaluated on each read, while the background color is a static
 * field set once at type initialization.
 */
using System.Drawing;

namespace WELVIZO.Resources
{
    public static class ApplicationColorResources
    {
        public static Color OfflineVisitorColor => GrayColor;
        /// <summary>
        /// This is the only state color given its own literal rather than a base color, so editing
        /// a base color leaves it unchanged.
        /// </summary>
        public static Color OfflineColor => Color.FromArgb(255, 186, 0);
        public static Color OnlineColor => GreenColor;
        public static Color ChattingColor => GreenColor;
        public static Color Open => RedColor;
        public static Color Assigned => GreenColor;
        public static Color Closed => GrayColor;
        public static Color Escalated => YellowColor;
        public static Color RedColor => Color.FromArgb(255, 58, 58);
        public static Color GreenColor => Color.FromArgb(34, 139, 34);
        public static Color YellowColor => Color.FromArgb(204, 204, 0);
        public static Color LightBlueColor => Color.FromArgb(52, 147, 206);
        /// <summary>
        /// These dark blues are private, so callers reach them only through the ticket and person
        /// status properties.
        /// </summary>
        private static Color DarkBlueFirstColor => Color.FromArgb(0, 0, 205);
        private static Color DarkBlueSecondColor => Color.FromArgb(0, 0, 139);
        public static Color GrayColor => Color.FromArgb(128, 128, 128);
        public static Color ApplicationBackgroundColor = Color.FromArgb(233, 237, 241);

        /// <summary>
        /// Ticket statuses share the base palette with person statuses, so TicketStatusOpen and
        /// PersonStatusWaitingForChatToBeAccepted both resolve to RedColor.
        /// </summary>
        public static Color TicketStatusOpen => RedColor;
        public static Color TicketStatusCommentAdded => DarkBlueFirstColor;
        public static Color TicketStatusClosed => GrayColor;
        public static Color TicketStatusWorking => DarkBlueSecondColor;
        public static Color TicketStatusResponseReceived => YellowColor;
        public static Color TicketStatusWaitingForResponse => GreenColor;

        public static Color PersonStatusWaitingForChatToBeAccepted => RedColor;
        public static Color PersonStatusWaitingForResponseFromOperator => YellowColor;
        public static Color PersonStatusReceivedResponseFromOperator => GreenColor;
        public static Color PersonStatusDisconnected => DarkBlueFirstColor;
        public static Color PersonStatusNoChattingActivity => GrayColor;
        public static Color PersonStatusInvitedToChatByTheSystem => DarkBlueSecondColor;
    }
}
