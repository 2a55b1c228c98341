namespace MobileTAv4.API
{
    /// <summary>
    /// Imported with "using static" next to MobileTA_API_Service; the reply shapes themselves are
    /// the classes of this namespace.
    /// </summary>
    public static class MobileTA_API_Model
    {
    }
}
