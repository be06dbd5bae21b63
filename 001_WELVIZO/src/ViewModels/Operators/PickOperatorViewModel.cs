/*
 * Hosts the department operator picker and ties its lifetime to PickOperatorService. Prepare
 * stores whether only online operators are shown. Load subscribes Close to the list's Closed
 * event. Close cancels any uncompleted pick before closing.
 */
using System.Threading.Tasks;
using WELVIZO.Model.Utilities;
using WELVIZO.Services.Pickers;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base.Operators;

namespace WELVIZO.ViewModels.Operators
{
    public class PickOperatorViewModel : BaseOperatorViewModel<DepartmentPickOperatorListViewModel>
    {
        readonly PickOperatorService _pickOperatorService;
        private bool _showOnlineOperatorOnly;

        public PickOperatorViewModel(IRestService restService, PickOperatorService pickOperatorService)
            : base(restService)
        {
            _pickOperatorService = pickOperatorService;
        }

        public override Task Load()
        {
            // With this subscription, a pick or a close in the list also closes this view model.
            OperatorListViewModel.Closed += Close;
            return base.Load();
        }

        public override void Prepare(WrappedValueType<bool> parameter)
        {
            // The flag is stored before base.Prepare, so ShowOnlineOperatorOnly already returns it
            // while the base prepares.
            _showOnlineOperatorOnly = parameter.Value;
            base.Prepare(parameter);
        }

        protected override bool ShowOnlineOperatorOnly => _showOnlineOperatorOnly;

        public override void Close()
        {
            // Cancelling first means every path that closes this screen leaves no uncompleted pick
            // pending in the service.
            _pickOperatorService.CancelIfNotCompleted();
            base.Close();
        }
    }
}
