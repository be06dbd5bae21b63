/*
 * Lets the user choose a customer language (SelectedFrom) and an operator language (SelectedTo)
 * for chat translation, then publishes the pair and closes. The constructor loads the country list
 * and defaults SelectedFrom to "en". Prepare runs afterwards with the navigation data and can
 * override both choices. Translate checks the pair and reports problems as error toasts instead of
 * closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace WELVIZO.ViewModels.Chat
{
    public class SelectLanguagesTranslateChatViewModel : MvxViewModel<ChatTranslationNavigationData>
    {
        private CountryCode _selectedFrom;
        private CountryCode _selectedTo;

        public SelectLanguagesTranslateChatViewModel()
        {
            AvailableCountries = CountryCode.GetCountryList();
            SelectedFrom = AvailableCountries.FirstOrDefault(x => x.Name == "en");
        }

        public override void Prepare(ChatTranslationNavigationData parameter)
        {
            if (!string.IsNullOrEmpty(parameter.CustomerLanguage))
            {
                // A language name that matches no entry sets SelectedFrom to null, which Translate
                // then rejects; an empty CustomerLanguage keeps the "en" default. The parameter
                // itself must not be null.
                SelectedFrom = AvailableCountries.FirstOrDefault(x => x.Name == parameter.CustomerLanguage);
            }

            if (!string.IsNullOrEmpty(parameter.OperatorLanguage))
            {
                // SelectedTo has no default, so unless OperatorLanguage is given and matches, the
                // user must pick one before Translate succeeds.
                SelectedTo = AvailableCountries.FirstOrDefault(x => x.Name == parameter.OperatorLanguage);
            }
        }

        public IEnumerable<CountryCode> AvailableCountries { get; set; }

        public CountryCode SelectedFrom
        {
            get => _selectedFrom;
            set => SetProperty(ref _selectedFrom, value);
        }

        public CountryCode SelectedTo
        {
            get => _selectedTo;
            set => SetProperty(ref _selectedTo, value);
        }

        public MvxCommand Translate
        {
            get
            {
                return new MvxCommand(() =>
                {
                    if (SelectedFrom == null || SelectedTo == null)
                    {
                        ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, "You have to select operator and customer languages.")
                        {
                            Style = ToastMvxMessage.ToastStyle.Error
                        });

                        return;
                    }

                    // This uses CountryCode.Equals, so what counts as the same language depends on
                    // that type's equality.
                    if (SelectedFrom.Equals(SelectedTo))
                    {
                        ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, "You have to select different operator and customer languages.")
                        {
                            Style = ToastMvxMessage.ToastStyle.Error
                        });

                        return;
                    }

                    // The selection is published as (from, to) before the screen is closed; each
                    // tap that passes both checks publishes exactly one message.
                    ServicesLocation.Messenger.Publish(new ItemPublishedMvxMessage<SelectedTranslationCountries>(new SelectedTranslationCountries(SelectedFrom, SelectedTo), this));

                    MvvmCross.Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(this);
                });
            }
        }
    }
}
