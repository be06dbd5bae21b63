/*
 * Prepares a visitor's general details for display and hides the tab bar while the view is
 * showing. Initialize drops the entry named "chat details" and renames every other entry through
 * the alias table and Humanizer. It then stores the entries and the person data in bindable
 * properties, whose setters call SetProperty so bound views can refresh.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Humanizer;
using WELVIZO.Hints;
using WELVIZO.Model.ServiceObjects;
using WELVIZO.Model.ServiceObjects.Visitor;
using WELVIZO.Model.People;

using WELVIZO.ViewModels.Base;
using MvvmCross.ViewModels;

namespace WELVIZO.ViewModels.Visitors.DetailsTabs
{
    public class VisitorDetailsGeneralViewModel : BaseApplicationMvxViewModel<string>
    {
        private IEnumerable<DetailsProperty> _details;
        private PersonAdapter _personData;
        private string _visitorId;
        public void Initialize(IEnumerable<DetailsProperty> navigationParam, PersonAdapter personData)
        {
            // The filter runs before renaming, so it matches the raw name. For example,
            // "full_name" maps to "name" and Humanize turns that into "Name", while an unlisted
            // "browser_version" comes out as "Browser version". ToList runs the query once, here.
            Details = navigationParam.Where(x => x.Name != "chat details").Select(x =>
            {
                x.Name = UserAwareAlias(x.Name).Humanize();
                return x;
            }).ToList();
            PersonData = personData;
        }

        /// <summary>
        /// Matching is exact and case-sensitive, and any name not listed is returned unchanged.
        /// </summary>
        private static string UserAwareAlias(string detailName)
        {
            switch (detailName)
            {
                case "full_name": return "name";
                case "ip_address": return "IP address";
                case "hostname": return "host name";
                case "country name": return "country";
                case "current_status": return "status";
                default: return detailName;
            }
        }
        public PersonAdapter PersonData
        {
            get => _personData;
            set => SetProperty(ref _personData, value);
        }
        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // The hint is sent every time the view appears, not only the first time.
            PresentationChange(new ChangeTabBarStateHint(){IsVisible = false});
        }
        
        public override async Task Load()
        {
            await base.Load();
        }

        public IEnumerable<DetailsProperty> Details
        {
            get => _details;
            set => SetProperty(ref _details, value);
        }

        public string VisitorId
        {
            get => _visitorId;
            set => SetProperty(ref _visitorId, value);
        }

        
    }
}
