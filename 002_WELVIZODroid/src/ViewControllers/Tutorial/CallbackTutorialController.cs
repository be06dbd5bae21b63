/*
 * Runs a one-off spotlight walkthrough of the call-log resolve, assign and notes buttons. The
 * owner sets the enabled flags and the three target views, then calls ShowTutorialIfRequired. That
 * method asks TutorialService which keys are still pending and builds one SpotlightSequence in
 * that order. Each step is marked finished in TutorialService before it is added, so it is not
 * offered again even if the sequence is dismissed early.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Com.Wooplr.Spotlight;
using Com.Wooplr.Spotlight.Utils;
using WELVIZO.Droid.Extensions;
using WELVIZO.Droid.Services;
using WELVIZO.Resources;
using WELVIZO.Services;
using Color = Android.Graphics.Color;

namespace WELVIZO.Droid.ViewControllers.Tutorial
{
    public class CallbackTutorialController
    {
        private readonly Activity context;

        public CallbackTutorialController(Activity context)
        {
            this.context = context;
        }

        public async Task<bool> ShouldShowResolveTutorial()
        {
            // The service is awaited before the flag is checked, so it is queried even when the
            // flag is false.
            return await TutorialService.ShouldShowTutorial("CallLogResolveKey") && IsResolveEnabled;
        }

        public async Task<bool> ShouldShowAssignTutorial()
        {
            return await TutorialService.ShouldShowTutorial("CallLogAssignKeyFlow") && IsAssignEnabled;
        }

        public async Task<bool> ShouldShowNotesTutorial()
        {
            // Notes depend only on the general flag, so with IsAnyTutorialEnabled true and the
            // other two flags false, only the notes step can appear.
            return await TutorialService.ShouldShowTutorial("CallLogAddNoteKeyFlow") && IsAnyTutorialEnabled;
        }

        public bool IsAnyTutorialEnabled { get; set; }
        
        public bool IsResolveEnabled { get; set; }

        public bool IsAssignEnabled { get; set; }

        public View AddNoteView { get; set; }

        public View AssignView { get; set; }

        public View ResolveView { get; set; }

        public async Task ShowTutorialIfRequired()
        {
            // All three views must be set, even when only one step would show.
            if (ResolveView == null || AssignView == null || AddNoteView == null)
            {
                return;
            }

            var sequence = SpotlightSequence.GetInstance(context, new SpotlightConfig
            {
                RevealAnimationEnabled = true,
                PerformClick = true,
                HeadingTvColor = (int) Color.ParseColor("#2B5799"),
                LineAndArcColor = (int) Color.ParseColor("#2B5799"),
                DismissOnTouch = true,
                DismissOnBackpress = true,
                SubHeadingTvSize = 15
            });

            if (await ShouldShowResolveTutorial())
            {
                await TutorialService.MarkTutorialAsFinished("CallLogResolveKey");
                // The usage id gets a new Guid suffix, so each call hands the library an id it has
                // not seen before.
                sequence.AddSpotlight(ResolveView, "Resolve", "When you're done, don't forget to resolve the call.", "CallLogResolveKey" + Guid.NewGuid());
            }

            if (await ShouldShowAssignTutorial())
            {
                await TutorialService.MarkTutorialAsFinished("CallLogAssignKeyFlow");
                sequence.AddSpotlight(AssignView, "Assign call", "Tap here to assign a person who will handle that call.", "CallLogAssignKeyFlow" + Guid.NewGuid());
            }

            if (await ShouldShowNotesTutorial())
            {
                await TutorialService.MarkTutorialAsFinished("CallLogAddNoteKeyFlow");
                sequence.AddSpotlight(AddNoteView, "Notes", "Notes are visible only for operators, they help you store additional information or comments.", "CallLogAddNoteKeyFlow" + Guid.NewGuid());
            }

            await Task.Delay(250); //sometimes it makes app crash, so it's just a trick to let the interface fully initialize
            sequence.StartSequence();
        }
    }
}
