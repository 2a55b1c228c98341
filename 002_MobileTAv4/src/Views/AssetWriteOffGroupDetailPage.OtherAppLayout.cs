/*
 * Builds a bid-group form in code, binding each field and button to binding-context properties by
 * name.
 */
using MobileTAv4.ViewModels;
using SkiaSharp;
using FFImageLoading.Transformations;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Windows.Input;
using ContextMenu.Forms.Control;
using Plugin.Clipboard;
using Xamarin.Essentials;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetWriteOffGroupDetailPage : ContentPage
    {
        bool launch = false;

        public AssetWriteOffGroupDetailPage()
        {
            InitializeComponent();

            contentPage.ControlTemplate = (ControlTemplate)AuctionSignBoard.SetupControlTemplate(contentPage);
        }

        /// <summary>
        /// Overlay is added after the scroll view so it draws above the form while IsLoading is
        /// true.
        /// </summary>
        private void InitializeComponent()
        {
            contentPage = this;

            // Asset list action
            var assetButton = new Button { Text = "Assets" };
            assetButton.SetBinding(Button.CommandProperty, "AssetCommand");
            assetButton.SetBinding(VisualElement.IsVisibleProperty, "IsAdd");

            // Loading overlay
            var loadingIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");
            loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");

            loading_layout = new ContentView
            {
                BackgroundColor = Color.FromRgba(0, 0, 0, 0.4),
                Content = loadingIndicator
            };
            loading_layout.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");

            // Group name
            var groupNameEntry = new Entry();
            groupNameEntry.SetBinding(VisualElement.BackgroundColorProperty, "GroupNameBackColor");
            groupNameEntry.SetBinding(Entry.TextProperty, "GroupName");
            groupNameEntry.SetBinding(Entry.TextColorProperty, "GroupNameColor");
            groupNameEntry.SetBinding(VisualElement.IsEnabledProperty, "IsEdit");

            // Bidder
            var bidderNameLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
            bidderNameLabel.SetBinding(VisualElement.BackgroundColorProperty, "GroupNameBackColor");
            bidderNameLabel.SetBinding(Label.TextProperty, "BidderName");

            // Total bid price
            var totalBidPriceEntry = new Entry { Keyboard = Keyboard.Numeric };
            totalBidPriceEntry.SetBinding(VisualElement.BackgroundColorProperty, "TotalBidPriceBackColor");
            totalBidPriceEntry.SetBinding(Entry.TextProperty, "TotalBidPriceDisplay");
            totalBidPriceEntry.SetBinding(VisualElement.IsEnabledProperty, "BidPriceEnabled");
            totalBidPriceEntry.SetBinding(Entry.TextColorProperty, "TotalBidPriceColor");

            // Bid price type
            var bidPriceTypeEntry = new Entry();
            bidPriceTypeEntry.SetBinding(Entry.TextProperty, "BidPriceType");
            bidPriceTypeEntry.SetBinding(Entry.TextColorProperty, "BidPriceTypeColor");
            bidPriceTypeEntry.SetBinding(VisualElement.IsEnabledProperty, "IsEdit");

            // Billing
            var billingNoEntry = new Entry();
            billingNoEntry.SetBinding(Entry.TextColorProperty, "BidPriceTypeColor");
            billingNoEntry.SetBinding(VisualElement.IsEnabledProperty, "IsEdit");
            billingNoEntry.SetBinding(Entry.TextProperty, "BillingNo");

            var billingDatePicker = new DatePicker { Format = "dd/MM/yyyy" };
            billingDatePicker.SetBinding(DatePicker.DateProperty, "BillingDate");
            billingDatePicker.SetBinding(VisualElement.IsEnabledProperty, "IsEdit");

            // Actions
            var saveButton = new Button { Text = "Save" };
            saveButton.SetBinding(Button.CommandProperty, "SaveCommand");

            var cancelButton = new Button { Text = "Cancel" };
            cancelButton.SetBinding(Button.CommandProperty, "CancelCommand");

            var saveCancelLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Children = { saveButton, cancelButton }
            };
            saveCancelLayout.SetBinding(VisualElement.IsVisibleProperty, "IsAdd");

            var addButton = new Button { Text = "Add" };
            addButton.SetBinding(VisualElement.IsVisibleProperty, "IsAdd");
            addButton.SetBinding(Button.CommandProperty, "AddCommand");

            var editButton = new Button { Text = "Edit" };
            editButton.SetBinding(VisualElement.IsVisibleProperty, "IsEdit");
            editButton.SetBinding(Button.CommandProperty, "EditCommand");

            var formLayout = new StackLayout
            {
                Padding = new Thickness(10),
                Spacing = 8,
                Children =
                {
                    assetButton,
                    new Label { Text = "Group name" },
                    groupNameEntry,
                    new Label { Text = "Bidder" },
                    bidderNameLabel,
                    new Label { Text = "Total bid price" },
                    totalBidPriceEntry,
                    new Label { Text = "Bid price type" },
                    bidPriceTypeEntry,
                    new Label { Text = "Billing no." },
                    billingNoEntry,
                    new Label { Text = "Billing date" },
                    billingDatePicker,
                    saveCancelLayout,
                    addButton,
                    editButton
                }
            };

            var scrollView = new ScrollView { Content = formLayout };

            absLayout = new AbsoluteLayout();
            AbsoluteLayout.SetLayoutBounds(scrollView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(scrollView, AbsoluteLayoutFlags.All);
            absLayout.Children.Add(scrollView);

            AbsoluteLayout.SetLayoutBounds(loading_layout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(loading_layout, AbsoluteLayoutFlags.All);
            absLayout.Children.Add(loading_layout);

            Content = absLayout;
        }
    }
}
