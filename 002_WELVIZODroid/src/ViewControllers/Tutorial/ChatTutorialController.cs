/*
 * Runs a one-off spotlight walkthrough of the chat screen, with steps that depend on ChatState.
 * Every flag is evaluated up front against TutorialService. The steps that pass are each marked
 * finished and added to a single SpotlightSequence in the order accept, timer, info, more, and
 * their target views are looked up in the activity by id.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics;
using Com.Wooplr.Spotlight;
using Com.Wooplr.Spotlight.Utils;
using WELVIZO.Droid.Extensions;
using WELVIZO.Droid.Services;
using WELVIZO.Model;
using WELVIZO.Resources;
using WELVIZO.Services;

namespace WELVIZO.Droid.ViewControllers.Tutorial
{
    public class ChatTutorialController
    {
        private readonly Activity context;

        public ChatTutorialController(Activity context)
        {
            this.context = context;
        }

        public OperatorChatState ChatState { get; set; }

        public async Task ShowTutorialIfRequired()
        {
            // && skips the service call when the state doesn't match, so only the info key is
            // queried in every state.
            var isAcceptChatEnabled = ChatState == OperatorChatState.PendingAccepted && await TutorialService.ShouldShowTutorial("ChatAcceptFlow");
            var isTimerTutorialEnabled = ChatState == OperatorChatState.Accepted && await TutorialService.ShouldShowTutorial("ChatTimerFlow");
            var isInfoTutorialEnabled = await TutorialService.ShouldShowTutorial("ChatInfoFlow");
            // With ChatState Accepted and all keys pending, the steps are timer, info and more;
            // with PendingAccepted they are accept and info.
            var isMoreTutorialEnabled = ChatState == OperatorChatState.Accepted && await TutorialService.ShouldShowTutorial("ChatMoreFlow");
            
            // The styling lets the user click through a spotlight or dismiss it by touch or the
            // back button.
            var sequence = SpotlightSequence.GetInstance(context, new SpotlightConfig
            {
                RevealAnimationEnabled = true,
                PerformClick = true,
                HeadingTvColor = (int)Color.ParseColor("#2B5799"),
                LineAndArcColor = (int)Color.ParseColor("#2B5799"),
                DismissOnTouch = true,
                DismissOnBackpress = true,
                SubHeadingTvSize = 15
            });

            if (isAcceptChatEnabled)
            {
                // Because the step is marked before it is shown, it isn't offered again even if
                // the user dismisses the sequence first.
                await TutorialService.MarkTutorialAsFinished("ChatAcceptFlow");
                sequence.AddSpotlight(context.FindViewById(Resource.Id.ChatAcceptChat), "Accept chat", "Tap this button when you are ready to accept and assign chat to yourself.", "ChatAcceptFlow" + Guid.NewGuid());
            }

            if (isTimerTutorialEnabled)
            {
                await TutorialService.MarkTutorialAsFinished("ChatTimerFlow");
                sequence.AddSpotlight(context.FindViewById(Resource.Id.chat_details_timer), "Plan chat end", "If you feel like the issue was resolved and you don't get any information back from the user, you can plan to end the chat in 30 seconds from now.", "ChatTimerFlow" + Guid.NewGuid());
            }

            if (isInfoTutorialEnabled)
            {
                await TutorialService.MarkTutorialAsFinished("ChatInfoFlow");
                sequence.AddSpotlight(context.FindViewById(Resource.Id.ChatVisitorInfo), "Visitor details", "All handy details about visitor are available here.", "ChatInfoFlow" + Guid.NewGuid());
            }

            if (isMoreTutorialEnabled)
            {
                await TutorialService.MarkTutorialAsFinished("ChatMoreFlow");
                // This step targets the ChatAcceptChat view, the same one as the accept step, and
                // its usage id is made unique with a new Guid.
                sequence.AddSpotlight(context.FindViewById(Resource.Id.ChatAcceptChat), "Additional options", "Whenever you need to end the chat, transfer it to another operator, use a canned response or add a private note - it's a place to go.", "ChatMoreFlow" + Guid.NewGuid());
            }

            await Task.Delay(250); //sometimes it makes app crash, so it's just a trick to let the interface fully initialize
            sequence.StartSequence();
        }
    }
}
