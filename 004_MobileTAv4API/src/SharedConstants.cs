using System;

namespace MobileTAv4.API
{
    /// <summary>
    /// Settings shared by the REST client and the pages. BASE_API_URL ends with a slash, since
    /// callers append paths such as "File/Leave/{name}" to it.
    /// </summary>
    public static class SharedConstants
    {
        public static readonly string BASE_API_URL = Environment.GetEnvironmentVariable("MOBILETA_API_BASE_URL") ?? "https://api.service.example/mobileta/api/";
    }
}
