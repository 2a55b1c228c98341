/*
 * Builds the view for one category: a grey header with the bound category title and expand icon, a
 * thin black separator, and a vertical list of the category's items. Tapping the header sends the
 * category object to a command on contentPage's binding context. The item list shows only while
 * the category's Selected value is true.
 */
using MobileTAv4.Resources;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static MobileTAv4.Views.IconImage;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetCountingPage : ContentPage
    {
        private View CreateCategoryView()
        {
            var header = new StackLayout
            {
                Padding = new Thickness(15, 10),
                BackgroundColor = Color.FromHex("#E2E1E1"),
                Orientation = StackOrientation.Horizontal
            };

            var headerTap = new TapGestureRecognizer();
            // The binding source is contentPage, not the category, so the command is read from
            // contentPage's BindingContext even though the tap happens inside a category's own
            // context.
            headerTap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.HeaderSelectedCommand", source: contentPage));
            // Path "." passes the header's own binding context, the category object, as the
            // command parameter.
            headerTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            header.GestureRecognizers.Add(headerTap);

            var title = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 18,
                LineBreakMode = LineBreakMode.WordWrap,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            title.SetBinding(Label.TextProperty, "CategoryTitle");
            header.Children.Add(title);

            var expandIcon = new IconImage
            {
                VerticalOptions = LayoutOptions.Center
            };
            // The icon follows the category's ExpandIcon property, while its size and color are
            // fixed here.
            expandIcon.SetBinding(IconProperty, "ExpandIcon");
            expandIcon.SetValue(IconSizeProperty, 20d);
            expandIcon.SetValue(IconColorProperty, Color.Black);

            header.Children.Add(new ContentView
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                Padding = new Thickness(5),
                Content = expandIcon
            });

            var separator = new ContentView
            {
                HeightRequest = 1,
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Black
            };

            var items = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0
            };
            // Collapsing only hides the items and leaves them bound. Each entry in Items gets its
            // own view from CreateItemView.
            items.SetBinding(VisualElement.IsVisibleProperty, "Selected");
            items.SetBinding(BindableLayout.ItemsSourceProperty, "Items");
            BindableLayout.SetItemTemplate(items, new DataTemplate(CreateItemView));

            var category = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0)
            };
            // The order of adding sets the top-to-bottom layout: header, then separator, then
            // items.
            category.Children.Add(header);
            category.Children.Add(separator);
            category.Children.Add(items);
            return category;
        }
    }
}
