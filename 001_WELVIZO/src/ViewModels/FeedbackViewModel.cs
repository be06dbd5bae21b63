/*
 * A view model that takes a string navigation parameter and adds nothing to its base class.
 */
using WELVIZO.ViewModels.Base;

namespace WELVIZO.ViewModels
{
    public class FeedbackViewModel : BaseApplicationMvxViewModel<string>
    {
        public FeedbackViewModel() {}
    }
}
