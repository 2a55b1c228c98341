/*
 * Declares saving a byte array under a folder and filename, returning a bool asynchronously.
 */
using System.Threading.Tasks;

namespace MobileTAv4.Services
{
    public interface IPhotoServices
    {
        Task<bool> SavePhotoAsync(byte[] data, string folder, string filename);
    }
}
