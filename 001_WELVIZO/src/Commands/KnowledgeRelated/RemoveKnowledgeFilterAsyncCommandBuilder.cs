namespace WELVIZO.Commands.KnowledgeRelated
{
    /// <summary>
    /// Guarded command with no behaviour of its own.
    /// </summary>
    public class RemoveKnowledgeFilterAsyncCommandBuilder : AsyncGuardedCommandBuilder
    {
    }
}
