/*
 * Builds in code the row template for the asset borrow page's list of ERP assets. Each row shows a
 * localized asset-code heading, a spec/brand line and a checkbox bound to the row's IsSelected
 * flag, with a separator line below. Tapping a row sends the row's ERPAsset to the page view
 * model's ViewAssetDetailCommand. Colors and styles are looked up in the page resources first,
 * then in the application resources.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileTAv4.ViewModels;
using MobileTAv4.Services;
using MobileTAv4.Resources;

namespace MobileTAv4.Views
{
    public partial class AssetBorrowFormAddItemsPage : ContentPage
    {
        private DataTemplate CreateErpAssetSelectorTemplate()
        {
            // Returns the page's own resource for the key if it has one, otherwise the
            // application's; the application dictionary's indexer throws if the key is in neither.
            object FindResource(string key)
            {
                if (this.Resources != null && this.Resources.TryGetValue(key, out object value))
                {
                    return value;
                }
                return Application.Current.Resources[key];
            }

            // The factory runs for each cell created, so every row gets its own views and tap
            // recognizer; only the looked-up resources are reused.
            return new DataTemplate(() =>
            {
                var tapGesture = new TapGestureRecognizer();
                // With source set to the page, this path reads the page's view model, while the
                // parameter binding below uses the row's own context.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewAssetDetailCommand", source: this));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("ERPAsset"));

                var assetCodeText = new FormattedString();
                // The translated caption is resolved once when the cell is built, not bound, so
                // only the third span changes from row to row.
                assetCodeText.Spans.Add(new Span
                {
                    Text = (string)new TranslateExtension { Text = "AssetCode" }.ProvideValue(null),
                    FontSize = 18,
                    FontAttributes = FontAttributes.Bold
                });
                assetCodeText.Spans.Add(new Span
                {
                    Text = " : ",
                    FontSize = 18,
                    FontAttributes = FontAttributes.Bold
                });
                // The finished label reads as caption, " : ", then the bound code, e.g. "Asset
                // Code : A-001".
                var assetCodeSpan = new Span
                {
                    FontSize = 18,
                    FontAttributes = FontAttributes.Bold
                };
                assetCodeSpan.SetBinding(Span.TextProperty, new Binding("ERPAsset.code"));
                assetCodeText.Spans.Add(assetCodeSpan);

                var assetCodeLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FormattedText = assetCodeText
                };
                Grid.SetRow(assetCodeLabel, 0);
                Grid.SetColumn(assetCodeLabel, 0);

                var assetSpecLabel = new Label();
                Grid.SetRow(assetSpecLabel, 1);
                Grid.SetColumn(assetSpecLabel, 0);
                assetSpecLabel.SetBinding(Label.TextProperty, new Binding("ERPAsset.assetSpecBrandDisplay"));

                // The cast throws if the pixelBlue resource is not a Color.
                var selectedCheckBox = new CheckBox
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Color = (Color)FindResource("pixelBlue")
                };
                // CheckBox.IsChecked binds two-way by default, so ticking the box writes back to
                // the row's IsSelected.
                selectedCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsSelected"));

                var checkBoxContainer = new ContentView
                {
                    Content = selectedCheckBox
                };
                // The checkbox spans both text rows in the Auto-width column, and the Star column
                // gives the labels the rest of the width.
                Grid.SetRow(checkBoxContainer, 0);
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
                // The recognizer sits on the whole grid, so a tap on either label opens the asset
                // details.
                itemGrid.GestureRecognizers.Add(tapGesture);
                itemGrid.Children.Add(assetCodeLabel);
                itemGrid.Children.Add(assetSpecLabel);
                itemGrid.Children.Add(checkBoxContainer);

                var separator = new BoxView
                {
                    Style = (Style)FindResource("verticalLine")
                };

                var itemLayout = new StackLayout
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                itemLayout.Children.Add(itemGrid);
                itemLayout.Children.Add(separator);

                // Wrapping grid and separator in one StackLayout makes them a single list row.
                return new ViewCell
                {
                    View = itemLayout
                };
            });
        }
    }
}
