/*
 * Lists a visitor's navigation history from items handed in, not fetched by this class. Initialize
 * or FromViewModel fills ItemsSource, and GetItems serves those items back as page zero.
 * FromViewModel also copies the other instance's VisitorId.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DynamicData;
using WELVIZO.Hints;
using WELVIZO.Model.ServiceObjects;
using WELVIZO.Model.ServiceObjects.Visitor;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Filters;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels.Visitors.DetailsTabs {
	public class VisitorDetailsNavHistoryViewModel : DefaultBaseListViewModel <string, NavigationHistoryItem> {
		public VisitorDetailsNavHistoryViewModel(IRestService restService)
			: base (restService) { }
		public void Initialize (IEnumerable<NavigationHistoryItem> navigationParam) {

			// AddRange appends, so calling Initialize twice lists every item twice.
			ItemsSource.AddRange(navigationParam);
		}

		public void FromViewModel (VisitorDetailsNavHistoryViewModel viewModel) {
			// The items are added to whatever this instance already holds.
			ItemsSource.AddRange(viewModel.ItemsSource.Items);
			VisitorId = viewModel.VisitorId;
		}
		public override void ViewAppeared () {
			base.ViewAppeared();
		}

		public string VisitorId { get; set; }

		/// <summary>
		/// The first page is what the list holds and paging adds nothing, so the list keeps only
		/// what Initialize or FromViewModel supplied.
		/// </summary>
		protected override Task <IEnumerable <NavigationHistoryItem>> GetItems (int startIndex) {
			// ToList returns a separate list rather than the ItemsSource collection itself. Any
			// nonzero startIndex yields an empty sequence.
			return Task.FromResult(startIndex == 0 ? ItemsSource.Items.ToList() : Enumerable.Empty <NavigationHistoryItem>());			
		}
	}
}
