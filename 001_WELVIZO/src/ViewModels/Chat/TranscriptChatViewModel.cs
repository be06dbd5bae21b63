/*
 * Collects an email address for sending a chat transcript. Prepare takes the chat id and the
 * preferred email from the navigation data, and the TranscriptChat command is built on demand from
 * this view model and the REST service. CanTranscriptChat tracks whether Email is non-empty.
 */
using WELVIZO.Commands.Chat;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.ViewModels.Chat
{
    public class TranscriptChatViewModel : BaseApplicationMvxViewModel<ChatTranscriptionNavigationData>
    {
        private readonly IRestService _restService;

        public TranscriptChatViewModel(IRestService restService)
        {
            _restService = restService;
        }

        private string _email;
        public string Email
        {
            get => _email;
            set
            {
                if (SetProperty(ref _email, value))
                {
                    RaisePropertyChanged(() => CanTranscriptChat);
                }
            }
        }

        public override void Prepare(ChatTranscriptionNavigationData parameter)
        {
            base.Prepare(parameter);

            ChatId = parameter.ChatId;
            // Going through the Email setter raises CanTranscriptChat, so a preferred email sets
            // the flag at once; the parameter must not be null.
            Email = parameter.PreferredEmail;
        }

        public bool CanTranscriptChat => !string.IsNullOrEmpty(Email);

        /// <summary>
        /// A new command is built on every read.
        /// </summary>
        public MvxCommand TranscriptChat=>
            new TranscriptChatCommandBuilder(this, _restService)
                .BuildCommand();

        public string ChatId { get; private set; }
    }
}
