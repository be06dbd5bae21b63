using WELVIZO.Commands.CallLogFilterRelated;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base.Filtering;

namespace WELVIZO.Commands.KnowledgeRelated
{
    /// <summary>
    /// Saves a knowledge-base filter's details, as for call-back filters.
    /// </summary>
    public class SaveKnowledgeFilterDetailsAsyncCommandBuilder : SaveCallLogFilterDetailsAsyncCommandBuilder
    {
        public SaveKnowledgeFilterDetailsAsyncCommandBuilder(FilterDetailsViewModel viewModel, IRestService restService) : base(viewModel, restService)
        {
        }
    }
}
