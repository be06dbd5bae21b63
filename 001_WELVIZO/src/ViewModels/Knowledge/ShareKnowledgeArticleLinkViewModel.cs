/*
 * Knowledge screen that uses the share-link list as its list view model; resuming only runs the
 * base behaviour.
 */
using WELVIZO.Messenging.Messages.Chat;
using WELVIZO.Model.ServiceObjects.Knowledge;
using WELVIZO.ViewModels.Tabs;

namespace WELVIZO.ViewModels.Knowledge
{
    public class ShareKnowledgeArticleLinkViewModel : BaseKnowledgeViewModel<ShareKnowledgeArticleLinkListViewModel>
    {
        public override void Resumed()
        {
            base.Resumed();
        }
    }
}
