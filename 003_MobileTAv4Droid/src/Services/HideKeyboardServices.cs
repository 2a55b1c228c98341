using Android.Content;
using Android.Views.InputMethods;
using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(MobileTAv4.Droid.Services.HideKeyboardServices))]
namespace MobileTAv4.Droid.Services
{
    public class HideKeyboardServices : MobileTAv4.Services.IHideKeyboard
    {
        /// <summary>
        /// Hides the soft keyboard of the focused view; nothing happens when no view has focus.
        /// </summary>
        public void hideKeyboard()
        {
            var activity = CrossCurrentActivity.Current.Activity;
            var focused = activity?.CurrentFocus;
            if (focused == null)
                return;
            var inputMethodManager = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
            inputMethodManager.HideSoftInputFromWindow(focused.WindowToken, HideSoftInputFlags.None);
        }
    }
}
