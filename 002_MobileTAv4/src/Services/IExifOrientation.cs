/*
 * Declares two overloads returning a CrossExifOrientation, from a base64 string or a byte array.
 */
namespace MobileTAv4.Services
{
    public interface IExifOrientation
    {
        CrossExifOrientation GetExifOriatation(string base64);
        CrossExifOrientation GetExifOriatation(byte[] byteData);
    }
}
