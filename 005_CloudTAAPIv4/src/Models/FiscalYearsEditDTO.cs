namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// The add shape plus the id of the fiscal year to change.
    /// </summary>
    public class FiscalYearsEditDTO : FiscalYearsAddDTO
    {
        public int id { get; set; }
    }
}
