namespace MobileTAv4.Resources.Language
{
    /// <summary>
    /// Words the XAML reads with x:Static, from the LocaleResource table in the current UI
    /// language.
    /// </summary>
    public static class Lang
    {
        public static string RequestHistoryPageStatusStart => LocaleResource.RequestHistoryPageStatusStart;
        public static string RequestHistoryPageStatusEnd => LocaleResource.RequestHistoryPageStatusEnd;
        public static string RequestHistoryStatusApprove => LocaleResource.RequestHistoryStatusApprove;
        public static string RequestHistoryStatusCancel => LocaleResource.RequestHistoryStatusCancel;
        public static string RequestHistoryStatusPending => LocaleResource.RequestHistoryStatusPending;
        public static string RequestHistoryStatusReject => LocaleResource.RequestHistoryStatusReject;
        public static string WordOk => LocaleResource.WordOk;
    }
}
