namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// Class AuthenData.
    /// </summary>
    public class AuthenData
    {
        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>The name of the user.</value>
        public string UserName { get; set; }
        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>The password.</value>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the application identifier.
        /// </summary>
        /// <value>The application identifier.</value>
        public int AppId { get; set; } = 1;

        /// <summary>
        /// Company Code
        /// </summary>
        /// <value>The company code.</value>
        public string _CompanyCode { get; set; }
    }
}
