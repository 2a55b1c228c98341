/*
 * Builds the announcement list page in code and binds it to a new AnnouncementPageViewModel, which
 * supplies the items, the refresh command, the refreshing flag and the loading flag. Each row
 * shows the item's title, detail and period. The activity indicator above the list is visible and
 * running only while the view model is loading.
 */
using MobileTAv4.Resources.Language;
using MobileTAv4.ViewModels;

using Xamarin.Forms;

namespace MobileTAv4.Views
{
    /// <summary>
    /// The announcements, newest first with the priority ones on top; pull down to reload.
    /// </summary>
    public class AnnouncementPage : ContentPage
    {
        public AnnouncementPage()
        {
            Title = LocaleResource.menuAnnouncement;

            // Uneven rows let each cell grow to fit its text, and pulling down runs the view
            // model's RefreshCommand.
            var list = new ListView
            {
                HasUnevenRows = true,
                IsPullToRefreshEnabled = true,
                ItemTemplate = new DataTemplate(() =>
                {
                    var title = new Label { FontAttributes = FontAttributes.Bold, FontSize = 16 };
                    title.SetBinding(Label.TextProperty, "title");
                    var detail = new Label { FontSize = 14 };
                    detail.SetBinding(Label.TextProperty, "detail");
                    var period = new Label { FontSize = 12, TextColor = Color.Gray };
                    // The MultiBinding joins the two dates into one line, "start - end".
                    period.SetBinding(Label.TextProperty, new MultiBinding
                    {
                        Bindings = { new Binding("startDate"), new Binding("endDate") },
                        StringFormat = "{0} - {1}"
                    });
                    return new ViewCell { View = new StackLayout { Padding = new Thickness(15, 10), Children = { title, detail, period } } };
                })
            };
            list.SetBinding(ListView.ItemsSourceProperty, nameof(AnnouncementPageViewModel.AnnouncementList));
            list.SetBinding(ListView.RefreshCommandProperty, nameof(AnnouncementPageViewModel.RefreshCommand));
            list.SetBinding(ListView.IsRefreshingProperty, nameof(AnnouncementPageViewModel.IsRefreshing));

            var loading = new ActivityIndicator { HorizontalOptions = LayoutOptions.Center };
            loading.SetBinding(ActivityIndicator.IsRunningProperty, nameof(AnnouncementPageViewModel.IsLoading));
            loading.SetBinding(IsVisibleProperty, nameof(AnnouncementPageViewModel.IsLoading));

            Content = new StackLayout { Children = { loading, list } };
            // The binding context is assigned last; the bindings set above resolve against it once
            // it is in place.
            BindingContext = new AnnouncementPageViewModel();
        }
    }
}
