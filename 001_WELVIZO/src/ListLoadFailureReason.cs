/*
 * Reasons a list load can fail, with Unknown as the zero default.
 */
namespace WELVIZO
{
    public enum ListLoadFailureReason
    {
        Unknown = 0,
        NoInternetConnection = 1,
        InternalServerError = 2,
        UnderDev = 3,
    }
}
