namespace WELVIZO.Configuration.Constants
{
    /// <summary>
    /// Keys of the values kept in the device's storage.
    /// </summary>
    public static class AkavacheKeys
    {
        public const string CurrentAgentCacheKey = "CurrentAgent";
        public const string TicketFiltersCacheKey = "TicketFilters";
        public const string VisitorsFiltersCacheKey = "VisitorsFilters";
        public const string CallLogFiltersCacheKey = "CallLogFilters";
        public const string FAQFiltersCacheKey = "FAQFilters";
    }
}
