using System;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// Class CacheAuthenData.
    /// </summary>
    /// <seealso cref="AuthenData" />
    public class CacheAuthenData: AuthenData
    {
        /// <summary>
        /// Gets or sets the token.
        /// </summary>
        /// <value>The token.</value>
        public string Token { get; set; }

        /// <summary>
        /// Gets or sets the cache time.
        /// </summary>
        /// <value>The cache time.</value>
        public DateTimeOffset CacheTime { get; set; }
    }
}
