/*
 * Builds in code the row template for the asset list on the transfer page. Each row shows a bold
 * translated heading with the asset code, a brand line and a checkbox bound to the item's
 * IsSelected, with a styled BoxView below it. Tapping the row passes the item's ERPAsset to the
 * page's ViewAssetDetailCommand. Colours and styles come from LookupResource.
 */
using System;
using MobileTAv4.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class AssetTransferAddItemsPage : ContentPage
    {
        object LoadDataTemplate()
        {
            var tapGesture = new TapGestureRecognizer();
            // Because the source is contentPage, this path is resolved against contentPage's
            // BindingContext and not against the row item. This lets a template cell reach a
            // command that lives outside the list item.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewAssetDetailCommand", source: contentPage));
            // This binding has no source, so it is resolved against the row item, and the tapped
            // item's ERPAsset object becomes the command parameter.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("ERPAsset"));

            var titleSpan = new Span
            {
                Text = (string)((IMarkupExtension)new TranslateExtension { Text = "AssetCode" }).ProvideValue(null),
                FontSize = 18,
                FontAttributes = FontAttributes.Bold
            };
            var separatorSpan = new Span { Text = " : ", FontSize = 18, FontAttributes = FontAttributes.Bold };
            var codeSpan = new Span { FontSize = 18, FontAttributes = FontAttributes.Bold };
            codeSpan.SetBinding(Span.TextProperty, new Binding("ERPAsset.code"));

            var brandLabel = new Label();
            brandLabel.SetBinding(Label.TextProperty, new Binding("ERPAsset.assetSpecBrandDisplay"));

            var checkBox = new CheckBox
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Color = (Color)LookupResource("pixelBlue"),
            };
            checkBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsSelected"));

            var grid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(15, 5),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowSpacing = 5,
            };
            // The tap recognizer is attached to the grid, so a tap anywhere in the text area or
            // padding opens the detail.
            grid.GestureRecognizers.Add(tapGesture);

            grid.Children.Add(new Label
            {
                FontAttributes = FontAttributes.Bold,
                FormattedText = new FormattedString
                {
                    Spans = { titleSpan, separatorSpan, codeSpan }
                },
            }, 0, 0);
            grid.Children.Add(brandLabel, 0, 1);
            // Column 1 to 2 and rows 0 to 2 place the checkbox in the right column across both
            // text rows, which keeps it vertically centred beside them.
            grid.Children.Add(new ContentView { Content = checkBox }, 1, 2, 0, 2);

            return new ViewCell
            {
                View = new StackLayout()
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        grid,
                        new BoxView { Style = (Style)LookupResource("verticalLine") }
                    }
                }
            };
        }

        /// <summary>
        /// The page's own dictionary is searched first, and the application dictionary is used only
        /// when the page has no dictionary or the key is absent from it.
        /// </summary>
        object LookupResource(string key) =>
            Resources != null && Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];
    }
}
