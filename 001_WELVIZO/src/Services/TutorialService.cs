using System;
using System.Threading.Tasks;

namespace WELVIZO.Services
{
    /// <summary>
    /// The Flow keys name the tutorial sequences shown on chat and call log screens.
    /// </summary>
    public static class TutorialService
    {
        public const string ChatAcceptFlowKey = "ChatAcceptFlow";
        public const string ChatTimerFlowKey = "ChatTimerFlow";
        public const string ChatInfoFlowKey = "ChatInfoFlow";
        public const string ChatMoreFlowKey = "ChatMoreFlow";
        /// <summary>
        /// Resolves to "CallLogAssignKeyFlow".
        /// </summary>
        public const string CallLogAssignKey = nameof(CallLogAssignKey) + "Flow";
        public const string CallLogAddNoteKey = nameof(CallLogAddNoteKey) + "Flow";
        /// <summary>
        /// Has no "Flow" suffix, so the value is just "CallLogResolveKey".
        /// </summary>
        public const string CallLogResolveKey = nameof(CallLogResolveKey);

        public static async Task<bool> ShouldShowTutorial(string key)
        {
            try
            {
                return false;
            }
            catch (Exception)
            {
                return true;
            }
        }

        public static async Task MarkTutorialAsFinished(string key)
        {
        }
    }
}
