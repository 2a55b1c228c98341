/*
 * Shows a notification's title and body on a Xamarin.Forms page that binds to itself, so XAML
 * bindings read the two properties and refresh whenever their setters raise change notifications.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DefaultNotificationContentPage : ContentPage
    {
        string _notificationTitle;
        string _notificationBody;

        public string NotificationTitle
        {
            get { return _notificationTitle; }
            set
            {
                _notificationTitle = value;
                // Raising the change event lets bound views update when the title is reassigned
                // after construction.
                OnPropertyChanged(nameof(NotificationTitle));
            }
        }

        public string NotificationBody
        {
            get { return _notificationBody; }
            set
            {
                _notificationBody = value;
                OnPropertyChanged(nameof(NotificationBody));
            }
        }

        public DefaultNotificationContentPage(string title, string body)
        {
            this.InitializeComponent();

            // The page is its own binding source, and the values are assigned after this, so their
            // change events refresh the already-bound views.
            BindingContext = this;

            NotificationTitle = title;
            NotificationBody = body;
        }
    }
}
