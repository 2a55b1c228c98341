/*
 * Exposes one lazily created IBeaconManager, resolved through the Xamarin.Forms DependencyService
 * so each platform project can register its own implementation. Callers read Current, which throws
 * when nothing is registered.
 */
using System;
using Xamarin.Forms;

namespace MobileTAv4.Services.BeaconServices
{
    public class CrossBeaconManager
    {
        /// <summary>
        /// PublicationOnly lets several threads run the factory on a concurrent first read, but
        /// only one result is kept and returned to all of them.
        /// </summary>
        static readonly Lazy<IBeaconManager> Implementation = new Lazy<IBeaconManager>(() => CreateBeaconManager(), System.Threading.LazyThreadSafetyMode.PublicationOnly);

        /// <summary>
        /// Current beacon manager implementation
        /// </summary>
        public static IBeaconManager Current
        {
            get
            {
                var ret = Implementation.Value;
                if (ret == null)
                {
                    throw NotImplementedInReferenceAssembly();
                }
                return ret;
            }
        }

        static IBeaconManager CreateBeaconManager()
        {
            return DependencyService.Get<IBeaconManager>();
        }

        internal static Exception NotImplementedInReferenceAssembly()
        {
            return new NotImplementedException("This functionality is not implemented in the portable version of this assembly.  You should reference the NuGet package from your main application project in order to reference the platform-specific implementation.");
        }
    }
}
