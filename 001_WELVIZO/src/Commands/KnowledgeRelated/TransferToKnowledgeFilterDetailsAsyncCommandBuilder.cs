/*
 * Specializes the filter-details transfer command builder for knowledge filters. Its only change
 * is the fixed system identifier it hands to the base builder.
 */
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base;

namespace WELVIZO.Commands.KnowledgeRelated
{
    public class TransferToKnowledgeFilterDetailsAsyncCommandBuilder : TransferToFilterDetailsAsyncCommandBuilder
    {
        public TransferToKnowledgeFilterDetailsAsyncCommandBuilder(
            IRestService restService, IBaseApplicationViewModel applicationViewModel)
            : base(restService, applicationViewModel)
        {
        }

        protected override string GetSystem() => "knowledge";
    }
}
