/*
 * UI tests for saved filter maintenance reach the filter list through a navigation tab and its
 * maintenance menu item. They add, edit, undo and remove filters there, and check the results in
 * the stub store under store.Sync. Two unit tests check that FieldDetailsViewModel.Build picks a
 * field view model by its type and validates values.
 */
using System.Linq;
using System.Threading.Tasks;
using Android.Support.Design.Widget;
using WELVIZO.Example;
using WELVIZO.Model.ServiceObjects;
using WELVIZO.ViewModels.FilterRelated.Details;
using Xunit;

namespace WELVIZO.Tests
{
    public class FilterTests
    {
        private static Task<AppSession> StartOnSavedFilters(string tab, string listed)
        {
            // Every UI test here goes through this, so TicketTests.PlayMainThread runs before the
            // session starts.
            TicketTests.PlayMainThread();
            return OpenSavedFilters(tab, listed);
        }

        private static async Task<AppSession> OpenSavedFilters(string tab, string listed)
        {
            var app = await AppSession.Start();
            await app.SignIn();
            // The tab and the filter menu item must both be shown before the tab is picked.
            await app.WaitFor(() => Shows(app, tab) && Shows(app, "m_filter"));
            Screen.PickMenuItem(app.Host, tab);
            await app.WaitFor(() => Shows(app, "m_filters_maintenance"));
            Screen.PickMenuItem(app.Host, "m_filters_maintenance");
            // The list is ready when the add button and a seeded filter of that tab are shown.
            await app.WaitFor(() => Shows(app, "addFilterButton") && Shows(app, listed));
            return app;
        }

        private static bool Shows(AppSession app, string text) => Screen.Describe(app.Host).Contains(text);

        private static StubServer.Data.SavedFilter Filter(AppSession app, string name)
        {
            lock (app.Server.Store.Sync)
            {
                // Returns null when no filter has that name; the tests use this to see a deletion.
                return app.Server.Store.Filters.FirstOrDefault(x => x.Name == name);
            }
        }

        [Fact]
        public async Task CallBackFilterIsAddedThenRenamedAndSaved()
        {
            await using var app = await StartOnSavedFilters("navigation_item_calls", "Pending call-backs");
            app.Tap("addFilterButton");
            await app.WaitFor(() => Shows(app, "submitFilterButton"));
            app.Type("filterFieldValue#1", "Escalated ones");
            // Submitting stays disabled with only the name filled. The status field, #4 on this
            // screen, is also needed.
            Assert.False(app.Find("submitFilterButton").Enabled);
            app.Type("filterFieldValue#4", "escalated");
            app.Tap("submitFilterButton");
            await app.WaitFor(() => Shows(app, "CallLogFilterListActivity") && Shows(app, "Escalated ones"));
            // On the server the new filter keeps the typed value in its "status" field.
            Assert.Equal("escalated", Filter(app, "Escalated ones").Fields.Single(x => x.Name == "status").Value);

            app.Tap("Escalated ones");
            await app.WaitFor(() => Shows(app, "filterName: Escalated ones"));
            app.Type("filterName", "Escalated only");
            // Discarding brings back the stored name.
            app.Tap("discardFilterChangesButton");
            await app.WaitFor(() => Shows(app, "filterName: Escalated ones"));
            app.Type("filterName", "Escalated only");
            // On the details screen the status field is #3, not #4 as in the add form.
            app.Type("filterFieldValue#3", "closed");
            app.Tap("saveFilterButton");
            // Saving stores the rename, so the filter is now found under its new name only.
            await app.WaitFor(() => Filter(app, "Escalated only") != null);
            Assert.Equal("closed", Filter(app, "Escalated only").Fields.Single(x => x.Name == "status").Value);
            app.Host.Back();
            await app.WaitFor(() => Shows(app, "CallLogFilterListActivity") && Shows(app, "TextView: Escalated only"));
        }

        [Fact]
        public async Task RemovedFilterComesBackOnUndoAndIsDeletedOnlyWhenTheSnackbarGoes()
        {
            await using var app = await StartOnSavedFilters("navigation_item_calls", "Pending call-backs");
            // A long tap removes the row from the list and offers Undo in a snackbar.
            Screen.Tap(app.Find("Pending call-backs"), true);
            await app.WaitFor(() => !Shows(app, "Pending call-backs") && Snackbar.Shown.Any(x => x.ActionText == "Undo"));
            Snackbar.Shown.Last(x => x.ActionText == "Undo").PerformAction();
            await app.WaitFor(() => Shows(app, "Pending call-backs"));
            // Still on the server: its details open.
            app.Tap("Pending call-backs");
            await app.WaitFor(() => Shows(app, "filterName: Pending call-backs"));
            Assert.NotNull(Filter(app, "Pending call-backs"));
            app.Host.Back();
            await app.WaitFor(() => Shows(app, "CallLogFilterListActivity") && Shows(app, "Pending call-backs"));

            // This time there is no undo, so the delete reaches the server once the snackbar is
            // gone.
            Screen.Tap(app.Find("Pending call-backs"), true);
            await app.WaitFor(() => !Shows(app, "Pending call-backs"));
            await app.WaitFor(() => Filter(app, "Pending call-backs") == null);
            Assert.False(Shows(app, "TextView: Pending call-backs"));
        }

        [Fact]
        public async Task KnowledgeFilterOpensFromTheFaqAndIsRemovedFromItsDetails()
        {
            await using var app = await StartOnSavedFilters("navigation_item_faq", "Billing");
            app.Tap("Billing");
            // The details of a knowledge filter list its field value as well as its name.
            await app.WaitFor(() => Shows(app, "filterName: Billing") && Shows(app, "invoice"));
            app.Tap("removeFilterButton");
            // Removing from the details deletes it on the server and returns to a list without it.
            await app.WaitFor(() => Filter(app, "Billing") == null && Shows(app, "KnowledgeFilterListActivity") && !Shows(app, "TextView: Billing"));
        }

        [Theory]
        [InlineData("checkbox", typeof(CheckboxFieldDetailsViewModel))]
        [InlineData("Dropdown", typeof(DropdownFieldDetailsViewModel))]
        [InlineData("multiselect", typeof(MultiselectFieldDetailsViewModel))]
        [InlineData("textbox", typeof(TextBoxFieldDetailsViewModel))]
        [InlineData(null, typeof(TextBoxFieldDetailsViewModel))]
        public void FieldsAreBuiltByTheirType(string type, System.Type expected)
        {
            var field = FieldDetailsViewModel.Build(new EditableFieldDetails { Name = "status", Type = type, Value = "x" });

            Assert.IsType(expected, field);
            // Name and value pass through the built field unchanged.
            Assert.Equal("x", field.GetFilledFieldDetails().Value);
            Assert.Equal("status", field.GetFilledFieldDetails().Name);
        }

        [Fact]
        public void ACheckboxFieldCountsOnlyWhenCheckedAndATextFieldWhenNotBlank()
        {
            var checkbox = (CheckboxFieldDetailsViewModel)FieldDetailsViewModel.Build(new EditableFieldDetails { Name = "closed", Type = "checkbox" });
            var text = FieldDetailsViewModel.Build(new EditableFieldDetails { Name = "name", Type = "textbox", Value = "  " });
            // An unchecked box is not valid, nor is a text of spaces only.
            Assert.False(checkbox.HasValidatedWithSuccess);
            Assert.False(text.HasValidatedWithSuccess);

            checkbox.IsChecked = true;
            text.Value = "Jane";
            // The checked state comes back as the text "True".
            Assert.Equal("True", checkbox.GetFilledFieldDetails().Value);
            Assert.True(checkbox.HasValidatedWithSuccess);
            Assert.True(text.HasValidatedWithSuccess);
        }
    }
}
