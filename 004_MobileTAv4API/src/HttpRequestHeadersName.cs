/*
 * Holds strings named as HTTP request header keys, plus the Bearer scheme word, as compile-time
 * constants. The class is sealed and has a private constructor, so it is used only through its
 * constants.
 */
namespace MobileTAv4.API
{
    internal sealed class HttpRequestHeadersName
    {
        /// <summary>
        /// Bearer is a token scheme word, not a header key like the other constants.
        /// </summary>
        internal const string Bearer                    = "Bearer";

        internal const string User                      = "user";

        internal const string Password                  = "password";

        internal const string CompanyCode               = "companyCode";

        internal const string AppId                     = "AppId";

        internal const string DeviceID                  = "deviceID";

        internal const string Platform                  = "platform";

        internal const string OS                        = "os";

        internal const string DeviceSpecs               = "deviceSpecs";

        internal const string AppVersion                = "appVersion";

        private HttpRequestHeadersName()
        {
        }
    }
}
