using System;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// Business Type DTO
    /// </summary>
    public class BusinessTypeViewDTO
    {
        /// <summary>
        /// Id
        /// </summary>
        /// <value>The identifier.</value>
        public int id { get; set; }
        /// <summary>
        /// Name
        /// </summary>
        /// <value>The name.</value>
        public string name { get; set; }
        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        /// <value>The code.</value>
        public string code { get; set; }
        /// <summary>
        /// Gets or sets the is active.
        /// </summary>
        /// <value>The is active.</value>
        public bool isActive { get; set; }
        /// <summary>
        /// Gets or sets the display order.
        /// </summary>
        /// <value>The display order.</value>
        public int displayOrder { get; set; }
        /// <summary>
        /// Created User
        /// </summary>
        /// <value>The created user.</value>
        public string createdUser { get; set; }

        /// <summary>
        /// Created Date
        /// </summary>
        /// <value>The created time.</value>
        public System.DateTimeOffset createdTime { get; set; }

        /// <summary>
        /// Modified User
        /// </summary>
        /// <value>The updated user.</value>
        public string updatedUser { get; set; }

        /// <summary>
        /// Modified Date
        /// </summary>
        /// <value>The updated  time.</value>
        public System.DateTimeOffset updatedTime { get; set; }

    }
}
