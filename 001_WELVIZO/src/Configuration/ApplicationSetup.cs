/*
 * Abstract MvvmCross application whose Initialize makes Json.NET use UTC dates by default and
 * registers AppStart; subclasses supply the view model locator.
 */
using MvvmCross.ViewModels;
using Newtonsoft.Json;

namespace WELVIZO.Configuration
{
    public abstract class ApplicationSetup : MvxApplication
    {
        protected abstract override IMvxViewModelLocator CreateDefaultViewModelLocator();

        public override void Initialize()
        {
            base.Initialize();

            JsonConvert.DefaultSettings = () => new JsonSerializerSettings()
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Utc
            };

            RegisterCustomAppStart<AppStart>();
        }
    }
}
