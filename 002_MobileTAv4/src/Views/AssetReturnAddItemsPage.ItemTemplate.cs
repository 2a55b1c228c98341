/*
 * Builds the row template for the page's asset list. Each cell shows a bold, localized "AssetCode
 * : <code>" line with the asset's brand beneath it, a checkbox bound to the item's IsSelected that
 * spans both rows on the right, and a separator line underneath. Tapping anywhere on the row runs
 * the page view model's ViewAssetDetailCommand with the row's ERPAsset as its parameter.
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class AssetReturnAddItemsPage : ContentPage
    {
        private DataTemplate CreateAssetItemTemplate()
        {
            // The factory lambda runs for each cell created, so every row gets its own views and
            // tap recognizer, and only page resources are looked up in common.
            return new DataTemplate(() =>
            {
                var tapGesture = new TapGestureRecognizer();
                // The command binding uses the page as its source, so the path reaches the page's
                // BindingContext (its view model) rather than the row item. The parameter binding
                // on the next line has no source and resolves against the row item.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewAssetDetailCommand", source: this));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ERPAsset");

                var codeValueSpan = new Span
                {
                    FontSize = 18,
                    FontAttributes = FontAttributes.Bold
                };
                codeValueSpan.SetBinding(Span.TextProperty, "ERPAsset.code");

                var codeLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            new Span
                            {
                                // The caption is translated once when the cell is built and
                                // assigned as plain text, not bound.
                                Text = (string)new TranslateExtension { Text = "AssetCode" }.ProvideValue(null),
                                FontSize = 18,
                                FontAttributes = FontAttributes.Bold
                            },
                            new Span
                            {
                                Text = " : ",
                                FontSize = 18,
                                FontAttributes = FontAttributes.Bold
                            },
                            codeValueSpan
                        }
                    }
                };
                Grid.SetRow(codeLabel, 0);
                Grid.SetColumn(codeLabel, 0);

                var brandLabel = new Label();
                Grid.SetRow(brandLabel, 1);
                Grid.SetColumn(brandLabel, 0);
                brandLabel.SetBinding(Label.TextProperty, "ERPAsset.assetSpecBrandDisplay");

                var selectedCheckBox = new CheckBox
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Color = (Color)FindResource("pixelBlue")
                };
                selectedCheckBox.SetBinding(CheckBox.IsCheckedProperty, "IsSelected");

                var checkBoxHolder = new ContentView { Content = selectedCheckBox };
                Grid.SetRow(checkBoxHolder, 0);
                // Spanning both rows centres the checkbox vertically beside the code and brand
                // lines, and the ContentView wrapper is what carries this grid placement.
                Grid.SetRowSpan(checkBoxHolder, 2);
                Grid.SetColumn(checkBoxHolder, 1);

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
                itemGrid.Children.Add(checkBoxHolder);

                var separator = new BoxView { Style = (Style)FindResource("verticalLine") };

                var itemLayout = new StackLayout
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                itemLayout.Children.Add(itemGrid);
                itemLayout.Children.Add(separator);

                // The layout is wrapped in a ViewCell because the list's item template must
                // produce cells.
                return new ViewCell { View = itemLayout };
            });
        }
    }
}
