/*
 * Yearly, SixMonths, Quarterly and Monthly hold 1, 2, 4 and 12 periods per year.
 */
namespace CloudTAAPIv4.Constant
{
    public enum LeaveQuotaTypes
    {
        NoQuota = -1,
        AllTime = 0,
        Yearly = 1,
        SixMonths = 2,
        Quarterly = 4,
        Monthly = 12
    }
}
