/*
 * Declares showing a toast message, Short by default; Long is the other length.
 */
namespace MobileTAv4.Services
{
    public interface IToastMessage
    {
        void Show(string message, ToastLength toastLength = ToastLength.Short);
    }

    public enum ToastLength
    {
        Short,
        Long
    }
}
