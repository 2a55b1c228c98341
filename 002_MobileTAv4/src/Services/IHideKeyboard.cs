/*
 * Declares one void call, hideKeyboard, taking no arguments.
 */
namespace MobileTAv4.Services
{
    public interface IHideKeyboard
    {
        void hideKeyboard();
    }
}
