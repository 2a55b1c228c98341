using System;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// App version check
    /// </summary>
    public class AppVersionCheckDTO
    {
        /// <summary>
        /// Device platform
        /// </summary>
        /// <value>The platform.</value>
        public DevicePlatform Platform { get; set; }
        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>The version.</value>
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the build.
        /// </summary>
        /// <value>The build.</value>
        public string Build { get; set; }
    }
}
