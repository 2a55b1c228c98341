using System.Threading.Tasks;
using Xamarin.Essentials;

namespace MobileTAv4.Services
{
    /// <summary>
    /// Asks for the platform's Bluetooth scanning permission.
    /// </summary>
    public interface IBLEPermission
    {
        Task<PermissionStatus> RequestPermissionAsync();
    }
}
