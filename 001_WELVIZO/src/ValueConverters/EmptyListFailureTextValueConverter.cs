/*
 * Turns the reason a list failed to load into the localized message shown in its place, for
 * MvvmCross bindings. Each of the four handled reasons maps through a property to a text from the
 * user-interface resources. Any other value falls back to the base converter's Convert.
 */
using WELVIZO.Resources;
using WELVIZO.ViewModels.ValueConverters;
using MvvmCross.Converters;
using System;
using System.Text;

namespace WELVIZO.ValueConverters
{
    public class EmptyListFailureTextValueConverter : MvxValueConverter<ListLoadFailureReason, string>
    {
        protected override string Convert(ListLoadFailureReason value,
                                          Type targetType,
                                          object parameter,
            System.Globalization.CultureInfo culture)
        {
            switch (value)
            {
                case ListLoadFailureReason.Unknown:
                    return UnknownReason;
                case ListLoadFailureReason.NoInternetConnection:
                    return NoIntenetConnection;
                case ListLoadFailureReason.InternalServerError:
                    return InternalServerError;
                case ListLoadFailureReason.UnderDev:
                    return UnderDevelopmentError;
                default:
                    return base.Convert(value, targetType, parameter, culture);
            }
        }

        /// <summary>
        /// Only this text is virtual, so a subclass can replace the unknown-reason message while
        /// the other three stay tied to their resources.
        /// </summary>
        public virtual string UnknownReason => UserInterface.LoadFailure_UnknownReason;
        public String NoIntenetConnection => UserInterface.LoadFailure_InternetConnectionIssues;
        public String InternalServerError => UserInterface.LoadFailure_InternalServer;
        public String UnderDevelopmentError => UserInterface.LoadFailure_UnderDevelopment;
    }
}
