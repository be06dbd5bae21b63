/*
 * Knowledge list used for sharing article links. Item details open with sharing enabled, and on
 * resume the list forwards or raises close-share messages depending on what is queued and on the
 * device type.
 */
using WELVIZO.Extensions;
using WELVIZO.Messenging.Messages.Chat;
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects.Knowledge;
using WELVIZO.PlatformSpecific;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Tabs;
using Refit;

namespace WELVIZO.ViewModels.Knowledge
{
    public class ShareKnowledgeArticleLinkListViewModel : KnowledgeListViewModel
    {
        private readonly IAppInfo _appInfo;

        public ShareKnowledgeArticleLinkListViewModel(IRestService restService, IAppInfo appInfo) : base(restService)
        {
            _appInfo = appInfo;
        }

        public override void Resumed()
        {
            base.Resumed();
            // On tablets only, close-share messages still waiting in the queue are sent again and
            // then removed.
            if (_appInfo.IsTabletDevice && ServicesLocation.MessageQueue.HasAnyMessages<CloseShareArticleMessage>())
                ServicesLocation.MessageQueue.ResendAndClearMessages<CloseShareArticleMessage>();
            // A pending canned response request makes this list publish its own close message,
            // with itself as the sender.
            if (ServicesLocation.MessageQueue.HasAnyMessages<CannedResponseRequestMvxMessage>())
                ServicesLocation.Messenger.Publish(new CloseShareArticleMessage(this));
        }
        protected override bool HasDetailsShareOptionEnabled => true;
    }
}
