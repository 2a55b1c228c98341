namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// ใช้สำหรับ Policy HTML
    /// </summary>
    public class PolicyHTMLViewDTO
    {
        /// <summary>
        /// Policy Id
        /// </summary>
        public int policyId { get; set; }
        /// <summary>
        /// Policy Name
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// HTML TEXT นโยบาย
        /// </summary>
        public string html { get; set; }
    }
}
