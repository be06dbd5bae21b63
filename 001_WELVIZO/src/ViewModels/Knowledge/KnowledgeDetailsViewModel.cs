/*
 * Builds the read-only detail rows for one knowledge article and offers a command to share its
 * link into chat. Prepare copies the article and the share flag from the navigation data, then
 * fills Details with question, answer, view count and one rating row, all of which the view binds
 * to. ShareArticle publishes the article link as a canned-response request. On tablets it also
 * publishes a message to close the share panel. It then closes this view model.
 */
using System.Collections.Generic;
using WELVIZO.Commands;
using WELVIZO.Messenging.Messages.Chat;
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects;
using WELVIZO.Model.ServiceObjects.Knowledge;
using WELVIZO.PlatformSpecific;
using static WELVIZO.Services.ServicesLocation;
using WELVIZO.ViewModels.Base;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels.Knowledge
{
    public class KnowledgeDetailsViewModel : BaseApplicationMvxViewModel<KnowledgeDetailsNavigationData>
    {
        private readonly IAppInfo _appInfo;
        private IEnumerable<DetailsProperty> _details;
        public KnowledgeItem KnowledgeItem { get; private set; }

        public KnowledgeDetailsViewModel(IAppInfo appInfo)
        {
            _appInfo = appInfo;
        }

        /// <summary>
        /// Prepare the specified knowledge item.
        /// </summary>
        /// <param name="knowledgeItem">Knowledge.</param>
        public override void Prepare(KnowledgeDetailsNavigationData knowledgeItem)
        {
            KnowledgeItem = knowledgeItem.KnowledgeItem;
            HasShareArticleOption = knowledgeItem.HasShareOptionEnabled;

            // Rows get fixed ids 0, 1 and 2 in display order. Views is turned to text with
            // ToString, so a count of 42 shows as "42".
            var details = new List<DetailsProperty> {
                new DetailsProperty {
                    Id = 0,
                    Name = "Question",
                    Value = KnowledgeItem.Question
                },
                new DetailsProperty {
                    Id = 1,
                    Name = "Answer",
                    Value = KnowledgeItem.Answer
                },
                new DetailsProperty {
                    Id = 2,
                    Name = "Views count",
                    Value = KnowledgeItem.Views.ToString()
                }
            };

            // Only one of two rating rows is added. A rating of 4.27 formats with F1 as "4.3"
            // under id 3. When Rating is null, the row gets id 4 and a fixed text instead.
            if (KnowledgeItem.Rating != null)
            {
                details.Add(new DetailsProperty
                {
                    Id = 3,
                    Name = "Rating",
                    Value = string.Format("{0:F1}", KnowledgeItem.Rating)
                });
            }
            else
            {
                details.Add(new DetailsProperty
                {
                    Id = 4,
                    Name = "Rating",
                    Value = "Article has not been rated yet."
                });
            }

            // Details is assigned once through its setter, so SetProperty raises a single change
            // notification for the whole list.
            Details = details;
            
            base.Prepare(knowledgeItem);
        }

        public bool HasShareArticleOption { get; private set; }

        public IEnumerable<DetailsProperty> Details
        {
            get => _details;
            set => SetProperty(ref _details, value);
        }

        public MvxCommand ShareArticle
        {
            // A new guarded command is built on every get, so each read of ShareArticle returns a
            // distinct command object.
            get { return new MvxExceptionGuardedCommand(() =>
                {
                    // This relies on Prepare having set KnowledgeItem, since the link is read from
                    // it when the command runs.
                    Messenger.Publish(new CannedResponseRequestMvxMessage(KnowledgeItem.Link, this));

                    if (_appInfo.IsTabletDevice)
                    {
                        Messenger.Publish(new CloseShareArticleMessage(this));
                    }

                    // Close runs after the messages are published, on phones and tablets alike.
                    Close();
                });
            }
        }
    }
}
