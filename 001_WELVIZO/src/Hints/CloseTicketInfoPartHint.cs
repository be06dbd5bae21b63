using MvvmCross.ViewModels;

namespace WELVIZO.Hints
{
    /// <summary>
    /// Closes the ticket details shown beside the list.
    /// </summary>
    public class CloseTicketInfoPartHint : MvxPresentationHint
    {
    }
}
