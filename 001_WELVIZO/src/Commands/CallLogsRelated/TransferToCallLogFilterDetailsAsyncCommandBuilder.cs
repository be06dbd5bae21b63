/*
 * Adapts the filter-details command builder to call logs by passing its dependencies through and
 * reporting "callback" as the system identifier.
 */
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base;

namespace WELVIZO.Commands.CallLogsRelated
{
    public class TransferToCallLogFilterDetailsAsyncCommandBuilder : TransferToFilterDetailsAsyncCommandBuilder
    {
        public TransferToCallLogFilterDetailsAsyncCommandBuilder(IRestService restService, IBaseApplicationViewModel applicationViewModel)
            : base(restService, applicationViewModel)
        {
        }

        protected override string GetSystem() => "callback";

    }
}
