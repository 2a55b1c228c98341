namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// App version alert DTO
    /// </summary>
    public class AppVersionAlertDTO
    {
        /// <summary>
        /// Store Url
        /// </summary>
        /// <value>The store URL.</value>
        public string StoreUrl { get; set; }
        /// <summary>
        /// Gets or sets the type of the alert.
        /// </summary>
        /// <value>The type of the alert.</value>
        public AppVersionAlertType AlertType { get; set; }
        /// <summary>
        /// Gets or sets the alert title.
        /// </summary>
        /// <value>The alert title.</value>
        public string AlertTitle { get; set; }
        /// <summary>
        /// Gets or sets the alert message.
        /// </summary>
        /// <value>The alert message.</value>
        public string AlertMessage { get; set; }
        
    }
}
