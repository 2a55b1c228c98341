/*
 * Builds the row template for a selectable asset list: each row shows a bold code line with a
 * translated title, a brand line beneath it, and a checkbox on the right spanning both lines,
 * followed by a divider. Tapping the row sends the row's ERPAsset to the page view model's
 * ViewAssetDetailCommand, and the checkbox binds to the row item's IsSelected. Colors and styles
 * come from FindStaticResource, which checks the page's resources before the application's.
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class AssetMaintenanceFormAddItemsPage : ContentPage
    {
        private DataTemplate CreateAssetItemTemplate()
        {
            // The factory runs once for each cell created, so every row gets its own views and its
            // own tap recognizer.
            return new DataTemplate(() =>
            {
                var tapGesture = new TapGestureRecognizer();
                // The source is the page, so this path reaches the page's BindingContext (the view
                // model) rather than the row item that the cell binds to.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewAssetDetailCommand", source: this));
                // With no source, this binding resolves against the row item, so the command
                // receives that item's ERPAsset.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("ERPAsset"));

                // The title is resolved once, as a plain string, when the cell is built, so it is
                // not bound and does not change afterwards.
                var codeTitleSpan = new Span
                {
                    Text = (string)((IMarkupExtension)new TranslateExtension { Text = "AssetCode" }).ProvideValue(null),
                    FontSize = 18d,
                    FontAttributes = FontAttributes.Bold
                };
                var separatorSpan = new Span
                {
                    Text = " : ",
                    FontSize = 18d,
                    FontAttributes = FontAttributes.Bold
                };
                var codeValueSpan = new Span
                {
                    FontSize = 18d,
                    FontAttributes = FontAttributes.Bold
                };
                // Only the value span is bound, so the translated title and the colon stay fixed
                // while the code changes per row.
                codeValueSpan.SetBinding(Span.TextProperty, new Binding("ERPAsset.code"));

                var codeText = new FormattedString();
                codeText.Spans.Add(codeTitleSpan);
                codeText.Spans.Add(separatorSpan);
                codeText.Spans.Add(codeValueSpan);

                var codeLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FormattedText = codeText
                };
                Grid.SetRow(codeLabel, 0);
                Grid.SetColumn(codeLabel, 0);

                var brandLabel = new Label();
                Grid.SetRow(brandLabel, 1);
                Grid.SetColumn(brandLabel, 0);
                brandLabel.SetBinding(Label.TextProperty, new Binding("ERPAsset.assetSpecBrandDisplay"));

                var selectCheckBox = new CheckBox
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Color = (Color)FindStaticResource("pixelBlue")
                };
                selectCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsSelected"));

                var checkBoxContainer = new ContentView
                {
                    Content = selectCheckBox
                };
                Grid.SetRow(checkBoxContainer, 0);
                // Spanning both rows centers the checkbox beside the two text lines, and the Auto
                // column keeps it narrow while the Star column gives the text the remaining width.
                Grid.SetRowSpan(checkBoxContainer, 2);
                Grid.SetColumn(checkBoxContainer, 1);

                var itemGrid = new Grid
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(15, 5),
                    RowSpacing = 5,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };
                itemGrid.GestureRecognizers.Add(tapGesture);
                itemGrid.Children.Add(codeLabel);
                itemGrid.Children.Add(brandLabel);
                itemGrid.Children.Add(checkBoxContainer);

                // The divider sits after the grid in the stack, outside the grid's padding, so it
                // runs the full row width under each item.
                var divider = new BoxView
                {
                    Style = (Style)FindStaticResource("verticalLine")
                };

                var itemLayout = new StackLayout
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                itemLayout.Children.Add(itemGrid);
                itemLayout.Children.Add(divider);

                return new ViewCell { View = itemLayout };
            });
        }

        /// <summary>
        /// A key found in the page's own resources overrides one with the same key in the
        /// application, and a key missing from both makes the application dictionary's indexer
        /// throw.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
