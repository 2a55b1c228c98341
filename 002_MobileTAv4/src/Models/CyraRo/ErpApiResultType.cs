namespace MobileTAv4.Models.CyraRo
{
    /// <summary>
    /// ErpApiResult.Result codes: 0 is success (the other callers compare Result with 0).
    /// </summary>
    public enum ErpApiResultType
    {
        Successful = 0
    }
}
