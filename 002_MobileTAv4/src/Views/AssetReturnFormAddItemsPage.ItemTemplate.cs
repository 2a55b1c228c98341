/*
 * Builds the row template for this page's asset list in code instead of XAML. Each row shows the
 * asset code with a translated caption, the brand and a check box bound to the row's IsSelected,
 * with a separator line underneath. Tapping a row sends its ERPAsset to the page view model's
 * ViewAssetDetailCommand. Colors and styles come from FindResource, which tries the page's
 * resources before the application's.
 */
using MobileTAv4.Resources;
using MobileTAv4.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetReturnFormAddItemsPage : ContentPage
    {
        private DataTemplate CreateAssetItemTemplate()
        {
            // The factory runs once for each cell created, so every row gets its own controls, and
            // the bindings resolve against that row's item.
            return new DataTemplate(() =>
            {
                var itemLayout = new StackLayout
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                var itemGrid = new Grid
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(15, 5),
                    RowSpacing = 5
                };
                // Two auto-height rows stack the code and the brand in the star column, and the
                // auto column on the right holds the check box across both rows.
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var tapGesture = new TapGestureRecognizer();
                // With source set to the page, the command is read from the page's BindingContext
                // rather than from the row item, while the parameter binding below still uses the
                // row's own ERPAsset.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewAssetDetailCommand", source: this));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("ERPAsset"));
                itemGrid.GestureRecognizers.Add(tapGesture);

                var codeCaptionSpan = new Span
                {
                    Text = (string)new TranslateExtension { Text = "AssetCode" }.ProvideValue(null),
                    FontSize = 18,
                    FontAttributes = FontAttributes.Bold
                };
                var separatorSpan = new Span
                {
                    Text = " : ",
                    FontSize = 18,
                    FontAttributes = FontAttributes.Bold
                };
                var codeValueSpan = new Span
                {
                    FontSize = 18,
                    FontAttributes = FontAttributes.Bold
                };
                codeValueSpan.SetBinding(Span.TextProperty, new Binding("ERPAsset.code"));

                var codeText = new FormattedString();
                codeText.Spans.Add(codeCaptionSpan);
                codeText.Spans.Add(separatorSpan);
                codeText.Spans.Add(codeValueSpan);

                var codeLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FormattedText = codeText
                };
                Grid.SetRow(codeLabel, 0);
                Grid.SetColumn(codeLabel, 0);
                itemGrid.Children.Add(codeLabel);

                var brandLabel = new Label();
                Grid.SetRow(brandLabel, 1);
                Grid.SetColumn(brandLabel, 0);
                brandLabel.SetBinding(Label.TextProperty, new Binding("ERPAsset.assetSpecBrandDisplay"));
                itemGrid.Children.Add(brandLabel);

                var selectedCheckBox = new CheckBox
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Color = (Color)FindResource("pixelBlue")
                };
                selectedCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsSelected"));

                var checkBoxHost = new ContentView { Content = selectedCheckBox };
                Grid.SetRow(checkBoxHost, 0);
                Grid.SetRowSpan(checkBoxHost, 2);
                Grid.SetColumn(checkBoxHost, 1);
                itemGrid.Children.Add(checkBoxHost);

                itemLayout.Children.Add(itemGrid);

                var separatorLine = new BoxView
                {
                    Style = (Style)FindResource("verticalLine")
                };
                itemLayout.Children.Add(separatorLine);

                // Wrapping the layout in a ViewCell makes the template return a Cell, which is
                // what list views expect from an item template.
                return new ViewCell { View = itemLayout };
            });
        }

        private object FindResource(string key)
        {
            // Page resources take priority, so a key defined on the page hides the
            // application-wide key with the same name.
            if (Resources.TryGetValue(key, out object value))
                return value;
            // If the application does not define the key either, value is left null and returned
            // as null.
            Application.Current.Resources.TryGetValue(key, out value);
            return value;
        }
    }
}
