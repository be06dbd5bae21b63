/*
 * Drives the signed-in app to the knowledge base screen and checks its article lists by reading
 * the views on screen. Each test starts its own session, opens the section from the drawer, then
 * polls the view tree until the expected titles appear. Articles are added straight into the stub
 * server's store, so the app only sees them on its next load, which a tab tap or a page request
 * triggers. Titles are read from the pages of the last filter pager on the top window, one page
 * per filter tab, page 0 being the first tab.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using WELVIZO.Example;
using WELVIZO.Model.ServiceObjects.Knowledge;
using Xunit;

namespace WELVIZO.Tests
{
    /// <summary>
    /// The knowledge base (FAQ): articles by filter tab, their pages, search and an article's
    /// details.
    /// </summary>
    public class KnowledgeTests
    {
        [Fact]
        public async Task EachFilterTabListsTheArticlesAnewWhenChosen()
        {
            await using var app = await AppSession.Start();
            await OpenFaq(await app.SignIn());
            // Both tab pages must hold their first list before the store changes, so the later
            // check on page 0 can tell a kept list from a reloaded one.
            await app.WaitFor(() => Titles(app, 0).Contains("Refund policy") && Titles(app, 1).Contains("Refund policy"));

            // Added only after both lists loaded: the Billing tap should reload page 1 alone, so
            // page 0 keeps its earlier list without the new article.
            AddArticles(app, 1);
            app.Tap("Billing");

            await app.WaitFor(() => Titles(app, 1).Contains("Article 1"));
            Assert.DoesNotContain("Article 1", Titles(app, 0));
        }

        [Fact]
        public async Task MoreArticlesBringsTheNextPage()
        {
            await using var app = await AppSession.Start();
            // Added before sign-in so the first load already sees 20 articles, the 5 the store
            // starts with (the count the search test waits for) plus these 15; the first page
            // shows 15 of them, leaving "Article 15" for the next.
            AddArticles(app, 15);
            await OpenFaq(await app.SignIn());
            await app.WaitFor(() => Titles(app, 0).Count == 15);
            Assert.DoesNotContain("Article 15", Titles(app, 0));

            app.Tap("knowledgeMoreArticles");

            await app.WaitFor(() => Titles(app, 0).Count == 20);
            Assert.Contains("Article 15", Titles(app, 0));
        }

        [Fact]
        public async Task SearchShowsTheMatchesOrNothingAndClosingItShowsAllAgain()
        {
            await using var app = await AppSession.Start();
            await OpenFaq(await app.SignIn());
            await app.WaitFor(() => Titles(app, 0).Count == 5);

            // The search icon only exists once the screen has built its toolbar menu, so tapping
            // earlier would find nothing.
            await app.WaitFor(() => Shows(app, "search_button"));
            app.Tap("search_button");
            app.Type("search_src_text", "refund");
            await app.WaitFor(() => Titles(app, 0).SequenceEqual(new[] { "Refund policy" }));

            app.Type("search_src_text", "no such words");
            // With no matches the list is empty and the empty-state text shows; the next check
            // also requires that no "more articles" row is offered.
            await app.WaitFor(() => Titles(app, 0).Count == 0 && Shows(app, "Nothing here yet"));
            Assert.DoesNotContain(Page(app, 0), x => x.Id == WELVIZO.Droid.Resource.Id.knowledgeMoreArticles);

            // Tapped twice: on a search view holding text the close button first clears the query,
            // and only the second tap closes the search and brings back the full list.
            app.Tap("search_close_btn");
            app.Tap("search_close_btn");
            await app.WaitFor(() => Titles(app, 0).Count == 5);
        }

        [Fact]
        public async Task AnArticleOpensWithItsQuestionAnswerViewsAndRating()
        {
            await using var app = await AppSession.Start();
            await OpenFaq(await app.SignIn());
            await app.WaitFor(() => Titles(app, 0).Contains("Shipping times"));

            app.Tap("Shipping times");

            // Both the details activity and its answer text are awaited; views and rating are then
            // found as plain text in the screen description.
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "KnowledgeDetailsActivity" && Shows(app, "Orders ship within 24 hours; delivery takes 3-5 business days."));
            var text = Screen.Describe(app.Host);
            Assert.Contains("How long does shipping take?", text);
            Assert.Contains("410", text);
            Assert.Contains("3.5", text);
        }

        private static bool Shows(AppSession app, string text) => Screen.Describe(app.Host).Contains(text);

        private static async Task OpenFaq(AppSession app)
        {
            // The FAQ entry can only be picked once the main screen shows its title, the
            // operator's name and the drawer item.
            await app.WaitFor(() => Shows(app, "toolbar_title: Visitor Activity") && Shows(app, "Maria Garcia") && Shows(app, "navigation_item_faq"));
            Screen.PickMenuItem(app.Host, "navigation_item_faq");
            await app.WaitFor(() => Shows(app, "TextView: Billing"));
        }

        private static void AddArticles(AppSession app, int count)
        {
            // Changes go under the store's Sync lock, the same object the other tests take when
            // they change the store, so no reader sees the list half-changed.
            lock (app.Server.Store.Sync)
            {
                for (var i = 1; i <= count; i++)
                {
                    // Ids start at 101 and Views equals the article's number, so a count of 3 adds
                    // ids 101 to 103 titled "Article 1" to "Article 3".
                    app.Server.Store.Articles.Add(new KnowledgeItem { Id = 100 + i, Title = "Article " + i, Question = "Question " + i, Answer = "Answer " + i, Views = i });
                }
            }
        }

        /// <summary>
        /// The titles the list of a tab's page shows.
        /// </summary>
        private static List<string> Titles(AppSession app, int page)
        {
            // Only views whose id is label count as titles; the cast assumes every such view is a
            // TextView.
            return Page(app, page).Where(x => x.Id == WELVIZO.Droid.Resource.Id.label).Select(x => ((TextView)x).Text).ToList();
        }

        /// <summary>
        /// The views a page of the knowledge tab (the last tab strip shown) shows.
        /// </summary>
        private static IEnumerable<View> Page(AppSession app, int page)
        {
            // Last is taken because the tree may hold more than one filter pager, and the
            // knowledge tab's pager is the last one.
            var pager = Screen.All(app.Host.Top.Window.DecorView).Last(x => x.Id == WELVIZO.Droid.Resource.Id.filter_pager);
            var pages = ((ViewGroup)pager).Children;
            // An index past the pager's children gives an empty list instead of throwing, so a
            // wait can poll before the page exists.
            return pages.Count <= page ? Enumerable.Empty<View>() : Screen.All(pages[page]).ToList();
        }
    }
}
