using WELVIZO.Commands.CallLogFilterRelated;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base.Filtering;

namespace WELVIZO.Commands.KnowledgeRelated
{
    /// <summary>
    /// Deletes a saved knowledge-base filter from its details screen, as for call-back filters.
    /// </summary>
    public class RemoveKnowledgeFilterAsyncCommandBuilder : RemoveCallLogFilterAsyncCommandBuilder
    {
        public RemoveKnowledgeFilterAsyncCommandBuilder(FilterDetailsViewModel viewModel, IRestService restService) : base(viewModel, restService)
        {
        }
    }
}
