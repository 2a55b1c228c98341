/*
 * Builds the row template for an asset list. Each row is a vertical stack of a four-column grid
 * followed by a one-unit black separator. Row labels and colours bind to the asset item. Commands
 * and the sub-menu's visibility bind through the page's own BindingContext, and each tap passes
 * the row's item as the command parameter.
 */
using CloudTAAPIv4;
using CloudTAAPIv4.Models;
using CloudTAAPIv4.Models.SYS;
using MobileTAv4.APIServices;
using MobileTAv4.Converter;
using MobileTAv4.Models.AssetModel;
using MobileTAv4.Models.AssetTrackin;
using MobileTAv4.Resources;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetCountingPage : ContentPage
    {
        /// <summary>
        /// Returns a template whose factory lambda builds the whole row, so the list gets a fresh,
        /// unshared set of controls for each row it realizes.
        /// </summary>
        private DataTemplate CreateAssetItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var itemLayout = new StackLayout { Spacing = 0 };

                // The columns are a fixed 25-unit colour bar, a star column that takes the
                // leftover width for code and brand, and two Auto columns sized to their content.
                // Status sits in column 2 and the menu in column 3, whatever order they are added
                // in.
                var itemGrid = new Grid
                {
                    ColumnSpacing = 5,
                    BackgroundColor = Color.White,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(25) },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };

                var assetTap = new TapGestureRecognizer();
                // The source is the page, because the row's BindingContext is the asset item.
                // Going through the page's BindingContext means the command follows whatever view
                // model the page holds, and the "." parameter hands over the tapped item.
                assetTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.AssetTappedCommand", source: this));
                assetTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                itemGrid.GestureRecognizers.Add(assetTap);

                // Tracking status colour bar
                var trackStatusView = new ContentView { Padding = new Thickness(0) };
                Grid.SetRow(trackStatusView, 0);
                Grid.SetColumn(trackStatusView, 0);
                // The view has no content, so it shows only its bound colour, filling the 25-unit
                // first column.
                trackStatusView.SetBinding(VisualElement.BackgroundColorProperty, new Binding("TrackStatusColor"));
                itemGrid.Children.Add(trackStatusView);

                // Asset code and brand
                var assetInfoLayout = new StackLayout { Padding = new Thickness(5) };
                Grid.SetRow(assetInfoLayout, 0);
                Grid.SetColumn(assetInfoLayout, 1);

                var assetCodeLabel = new Label { FontAttributes = FontAttributes.Bold };
                assetCodeLabel.SetBinding(Label.TextProperty, new Binding("AssetCode"));
                assetInfoLayout.Children.Add(assetCodeLabel);

                var assetBrandLabel = new Label();
                // The brand text comes from the item's display property rather than raw spec
                // fields.
                assetBrandLabel.SetBinding(Label.TextProperty, new Binding("AssetSpecBrandDisplay"));
                assetInfoLayout.Children.Add(assetBrandLabel);

                itemGrid.Children.Add(assetInfoLayout);

                // Sub menu button
                var subMenuView = new ContentView
                {
                    Padding = new Thickness(5, 5, 20, 5),
                    BackgroundColor = Color.Transparent
                };
                Grid.SetRow(subMenuView, 0);
                Grid.SetColumn(subMenuView, 3);
                // Visibility comes from the page-level CanUpdateStatus, so every row shows or
                // hides its menu button together, and a hidden button takes no taps.
                subMenuView.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.CanUpdateStatus", source: this));

                var subMenuTap = new TapGestureRecognizer();
                subMenuTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenSubMenuVisibilityCommand", source: this));
                // The item is passed so the sub-menu command knows which asset it was opened for.
                subMenuTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                subMenuView.GestureRecognizers.Add(subMenuTap);

                var subMenuIcon = new IconImage();
                // The icon is a vertical ellipsis at size 20, centred vertically and drawn in
                // gray.
                subMenuIcon.SetValue(IconImage.IconProperty, "fas-ellipsis-v");
                subMenuIcon.SetValue(IconImage.IconSizeProperty, 20d);
                subMenuIcon.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                subMenuIcon.SetValue(IconImage.IconColorProperty, Color.Gray);
                subMenuView.Content = subMenuIcon;

                itemGrid.Children.Add(subMenuView);

                // Asset status
                var assetStatusView = new ContentView
                {
                    Padding = new Thickness(5, 5, 20, 5),
                    BackgroundColor = Color.Transparent,
                    WidthRequest = 40
                };
                Grid.SetRow(assetStatusView, 0);
                // With WidthRequest 40 and horizontal padding of 5 plus 20, only about 15 units
                // are left for the label. This is why it word-wraps and centres its text.
                Grid.SetColumn(assetStatusView, 2);

                var assetStatusLabel = new Label
                {
                    FontSize = 14,
                    HorizontalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap,
                    VerticalOptions = LayoutOptions.Center,
                    FontAttributes = FontAttributes.Bold
                };
                assetStatusLabel.SetBinding(Label.TextProperty, new Binding("AssetStatusDisplay"));
                // Both text and colour bind to the item, so the status can change its look without
                // rebuilding the row.
                assetStatusLabel.SetBinding(Label.TextColorProperty, new Binding("AssetStatusColor"));
                assetStatusView.Content = assetStatusLabel;

                itemGrid.Children.Add(assetStatusView);

                // The grid is added before the separator so the line renders beneath the row.
                itemLayout.Children.Add(itemGrid);

                // Separator line
                var separator = new ContentView
                {
                    HeightRequest = 1,
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.Black
                };
                itemLayout.Children.Add(separator);

                // The outer stack is the template's root view.
                return itemLayout;
            });
        }
    }
}
