/*
 * Keeps a visitor's notes for display and hides the tab bar when the view appears.
 */
using System.Collections.Generic;
using System.Linq;
using WELVIZO.Hints;
using WELVIZO.Model.ServiceObjects.Visitor;
using WELVIZO.ViewModels.Base;


namespace WELVIZO.ViewModels.Visitors.DetailsTabs
{
	public class VisitorDetailsNotesViewModel : BaseApplicationMvxViewModel<string>
    {
        public void Initialize(IEnumerable<VisitorNote> notes)
        {
            // ToList enumerates the caller's sequence once. Notes stays null until Initialize is
            // called.
            Notes = notes.ToList();
        }
        
        public override void ViewAppearing()
        {
            base.ViewAppearing();
            PresentationChange(new ChangeTabBarStateHint(){IsVisible = false});
        }

        public IEnumerable<VisitorNote> Notes { get; private set; }
        
    }
}
