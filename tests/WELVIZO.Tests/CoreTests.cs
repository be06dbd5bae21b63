/*
 * Plain unit tests without a running app. They check how a REST Response envelope turns into an
 * application result, and how MessageQueue holds messages that were published while nobody was
 * subscribed.
 */
using System.Collections.Generic;
using WELVIZO.Messenging.Messages.Chat;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Utilities;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using MvvmCross.Plugin.Messenger;
using Xunit;

namespace WELVIZO.Tests
{
    public class CoreTests
    {
        [Fact]
        public void AnEnvelopeThatIsNotOkBecomesAFailureWithTheServersMessage()
        {
            // Status "error" must fail with the server's message. Status "ok" succeeds with the
            // payload.
            var refused = new Response<ApiResponseWithStatus<string>>(new ApiResponseWithStatus<string> { Status = "error", Message = "Ticket is closed." }).BuildApplicationResponse();
            var accepted = new Response<ApiResponseWithStatus<string>>(new ApiResponseWithStatus<string> { Status = "ok", Payload = "done" }).BuildApplicationResponse();
            // A call that failed before any envelope existed keeps its own error list through
            // CloneFailedResponse.
            var failedCall = new Response<ApiResponseWithStatus<string>>().AddErrorMessage("offline").CloneFailedResponse<ApiResponseWithStatus<string>>().BuildApplicationResponse();

            Assert.False(refused.IsSuccess);
            Assert.Equal("Ticket is closed.", refused.FormattedErrorMessages);
            Assert.True(accepted.IsSuccess);
            Assert.Equal("done", accepted.Results);
            Assert.False(failedCall.IsSuccess);
            Assert.Equal(new List<string> { "offline" }, failedCall.ErrorMessages);
        }

        [Fact]
        public void TheQueueKeepsOnlyWhatNobodyReceivedAndSendsItAgainOnce()
        {
            var messenger = new MvxMessengerHub();
            var queue = new MessageQueue(messenger);
            // The queue is set up before anything is published, so it sees both messages.
            queue.Init<CannedResponseRequestMvxMessage>();

            // No subscriber exists yet, so "kept" is the message the queue must hold.
            messenger.Publish(new CannedResponseRequestMvxMessage("kept", this));
            var received = new List<string>();
            var token = messenger.Subscribe<CannedResponseRequestMvxMessage>(x => received.Add(x.Content));
            messenger.Publish(new CannedResponseRequestMvxMessage("delivered", this));
            // "delivered" reached the subscriber at once, but the queue is not empty because
            // "kept" is still in it.
            Assert.True(queue.HasAnyMessages<CannedResponseRequestMvxMessage>());

            queue.ResendAndClearMessages<CannedResponseRequestMvxMessage>();
            // The second call finds the queue cleared, so "kept" arrives only once. The order is
            // therefore "delivered", then "kept".
            queue.ResendAndClearMessages<CannedResponseRequestMvxMessage>();

            Assert.Equal(new[] { "delivered", "kept" }, received);
            Assert.False(queue.HasAnyMessages<CannedResponseRequestMvxMessage>());
            token.Dispose();
        }
    }
}
