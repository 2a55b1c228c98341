/*
 * Declares setting and clearing a badge count; the two Android text parameters default to null.
 */
namespace MobileTAv4.Services
{
    public interface IBadge
    {
        void SetBadge(int badgeNumber, string titleForAndroid = null,
            string contentFormatForAndroid = null);

        void ClearBadge();

        bool IsSupported();
    }
}
