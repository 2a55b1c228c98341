/*
 * Shows a native Android toast using the application context, mapping the shared ToastLength onto
 * Android's own.
 */
using Android.App;
using Android.Widget;
using MobileTAv4.Droid.Services;
using MobileTAv4.Services;
using ToastLength = MobileTAv4.Services.ToastLength;
using AndroidToastLength = Android.Widget.ToastLength;


[assembly: Xamarin.Forms.Dependency(typeof(ToastService))]
namespace MobileTAv4.Droid.Services
{
    public class ToastService : IToastMessage
    {
        public void Show(string message, ToastLength toastLength)
        {
            // Short is the default and is kept for any ToastLength other than Short or Long.
            var toast = AndroidToastLength.Short;

            switch (toastLength)
            {
                case ToastLength.Short:
                    toast = AndroidToastLength.Short;
                    break;
                case ToastLength.Long:
                    toast = AndroidToastLength.Long;
                    break;
            }
            var context = Application.Context;
            Toast.MakeText(context, message, toast).Show();
        }
    }
}
