/*
 * Records, per key, whether a tutorial has been finished on this device. It uses the storage
 * service resolved from the MvvmCross container. Reading inverts the stored flag, and marking
 * stores true.
 */
using System;
using System.Threading.Tasks;
using WELVIZO.Services.Storage;
using MvvmCross;

namespace WELVIZO.Services
{
    public static class TutorialService
    {
        public const string ChatAcceptFlowKey = "ChatAcceptFlow";
        public const string ChatTimerFlowKey = "ChatTimerFlow";
        public const string ChatInfoFlowKey = "ChatInfoFlow";
        public const string ChatMoreFlowKey = "ChatMoreFlow";
        /// <summary>
        /// This key resolves to "CallLogAssignKeyFlow".
        /// </summary>
        public const string CallLogAssignKey = nameof(CallLogAssignKey) + "Flow";
        public const string CallLogAddNoteKey = nameof(CallLogAddNoteKey) + "Flow";
        /// <summary>
        /// Unlike the two keys above, this value has no "Flow" suffix: it is just
        /// "CallLogResolveKey".
        /// </summary>
        public const string CallLogResolveKey = nameof(CallLogResolveKey);

        /// <summary>
        /// A tutorial is shown until it is marked finished on this device.
        /// </summary>
        public static async Task<bool> ShouldShowTutorial(string key)
        {
            try
            {
                // A stored true (finished) gives false, meaning the tutorial is not shown.
                return !await Mvx.IoCProvider.Resolve<IStorageService>().SafeGet<bool>(key);
            }
            catch (Exception)
            {
                // If reading storage throws any exception, the tutorial is shown.
                return true;
            }
        }

        public static async Task MarkTutorialAsFinished(string key)
        {
            await Mvx.IoCProvider.Resolve<IStorageService>().Store(key, true);
        }
    }
}
