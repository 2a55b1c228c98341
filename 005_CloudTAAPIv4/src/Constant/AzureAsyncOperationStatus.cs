/*
 * Holds the status strings InProgress, Succeeded and Failed as constants for comparison.
 */
namespace CloudTAAPIv4.Constant
{
    public static class AzureAsyncOperationStatus
    {
        public const string INPROGRESS = "InProgress";
        public const string SUCCEEDED = "Succeeded";
        public const string FAILED = "Failed";
    }
}
