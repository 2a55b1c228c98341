// Stands in for Xamarin.Essentials.Connectivity, NetworkAccess and NotImplementedInReferenceAssemblyException
// (Android build of Xamarin.Essentials). The stand-in phone is online: it reaches the servers through
// this machine's network.
using System;

namespace Xamarin.Essentials
{
    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;
    }

    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4,
    }

    /// <summary>Thrown by the package's reference assembly only; the platform build never throws it.</summary>
    public class NotImplementedInReferenceAssemblyException : NotImplementedException
    {
        public NotImplementedInReferenceAssemblyException()
        {
        }
    }
}
