/*
 * Declares fetching a Firebase token as a string and deleting the instance.
 */
namespace MobileTAv4.Services
{
    public interface IFirebase
    {
        string GetFirebaseToken();

        void DeleteInstance();
    }
}
