namespace WELVIZO.Commands.CallLogFilterRelated
{
    /// <summary>
    /// Declares no members; all behavior is inherited from AsyncGuardedCommandBuilder.
    /// </summary>
    public class RemoveCallLogFilterAsyncCommandBuilder : AsyncGuardedCommandBuilder
    {
    }
}
