/*
 * Backs a screen for sending a proactive chat invitation: it holds a sender number, a recipient
 * number and the message text, and exposes fill flags that combine into CanInviteUser. Phone
 * numbers arrive as published ItemPublishedMvxMessage<VisitorPhoneNumber> messages whose Tag
 * decides whether they fill From or To. The picker screen is opened with that tag as its parameter
 * and sends it back. A country list is also loaded, with "us" as the default selection.
 */
using System.Collections.Generic;
using System.Linq;
using WELVIZO.Commands;
using WELVIZO.Commands.Chat;
using WELVIZO.Messenging.Messages;
using WELVIZO.Messenging.Observers;
using WELVIZO.Model.ServiceObjects.Chat;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.ViewModels.Chat
{
    public class ProactiveInviteChatViewModel : BaseApplicationMvxViewModel<string>
    {
        private readonly IRestService _restService;

        /// <summary>
        /// These tags are sent as the picker's navigation parameter and compared against the Tag of
        /// each published number, so both sides must use the same strings.
        /// </summary>
        private const string FromParameter = "FROM";
        private const string ToParameter = "TO";

        public ProactiveInviteChatViewModel(IRestService restService)
        {
            _restService = restService;

            MessageObservers.AddObservers(new InvokeActionMessageObserver<ItemPublishedMvxMessage<VisitorPhoneNumber>>(
                msg =>
                {
                    // A message with any other tag, or a null tag, is ignored. Example: a number
                    // published with Tag "TO" sets only To, which in turn refreshes IsToFilled and
                    // CanInviteUser.
                    if (msg.Tag == FromParameter)
                    {
                        From = msg.PublishedItem.PhoneNumber;
                    }
                    else if (msg.Tag == ToParameter)
                    {
                        To = msg.PublishedItem.PhoneNumber;
                    }
                }));

            Countries = Extensions.CountryCodesExtensions.GetCountryCodes().ToList();
            // The code is matched case-insensitively; if no entry has code "us", SelectedCountry
            // stays null.
            SelectedCountry = Countries.FirstOrDefault(x => x.Code.ToLower() == "us");
        }

        private Extensions.CountryCode _selectedCountry;

        public Extensions.CountryCode SelectedCountry
        {
            get => _selectedCountry;
            set => SetProperty(ref _selectedCountry, value);
        }

        public IEnumerable<Extensions.CountryCode> Countries { get; set; }

        private string _from;
        public string From
        {
            get => _from;
            set
            {
                // SetProperty returns true only when the value actually changes, so the dependent
                // flags are re-raised only then; going from null to "" counts as a change even
                // though IsFromFilled stays false.
                if (SetProperty(ref _from, value))
                {
                    RaisePropertyChanged(() => IsFromFilled);
                    RaisePropertyChanged(() => CanInviteUser);
                }
            }
        }

        private string _to;
        public string To
        {
            get => _to;
            set
            {
                if (SetProperty(ref _to, value))
                {
                    RaisePropertyChanged(() => IsToFilled);
                    RaisePropertyChanged(() => CanInviteUser);
                }
            }
        }

        private string _message;
        public string Message
        {
            get => _message;
            set
            {
                if (SetProperty(ref _message, value))
                {
                    RaisePropertyChanged(() => IsMessageFilled);
                    RaisePropertyChanged(() => CanInviteUser);
                }
            }
        }

        public override void Resumed()
        {
            base.Resumed();

            // Replays queued phone-number messages on resume, so a number picked on the picker
            // screen reaches the observer registered in the constructor and lands in From or To.
            ServicesLocation.MessageQueue.ResendAndClearMessages<ItemPublishedMvxMessage<VisitorPhoneNumber>>();
        }

        public bool IsFromFilled => !string.IsNullOrEmpty(From);

        public bool IsToFilled => !string.IsNullOrEmpty(To);

        public bool IsMessageFilled => !string.IsNullOrEmpty(Message);

        /// <summary>
        /// Example: From "+15550100", To "+15550199" and an empty Message give false; any null or
        /// empty field blocks the invite.
        /// </summary>
        public bool CanInviteUser => IsFromFilled && IsToFilled && IsMessageFilled;

        /// <summary>
        /// Each read builds a fresh command, passing the REST service and this view model to the
        /// builder.
        /// </summary>
        public MvxCommand ProactiveInvite => new ProactiveInviteCommandBuilder(_restService, this).BuildCommand();

        public MvxCommand SelectFromPhoneNumber
        {
            // Opens the picker with FromParameter, so the number chosen there comes back tagged
            // "FROM" and is written to From.
            get => new MvxExceptionGuardedCommand(() => { ShowViewModel<SelectVisitorPhoneNumberViewModel, string>(FromParameter); });
        }
    }
}
