/*
 * Builds, in code, the row template for a list of selectable assets. Each row shows the asset code
 * after a translated caption, the brand text below it, a checkbox tied to the row's selection
 * flag, and a separator line under the row. Tapping a row passes that row's ERPAsset to the page
 * view model's ViewAssetDetailCommand. The checkbox colour and separator style come from
 * FindResource, which looks in the page's resources before the application's.
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;
using MobileTAv4.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class AssetWriteOffGroupAddItemPage : ContentPage
    {
        public AssetWriteOffGroupAddItemPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A factory lambda is used, so every cell gets its own views and bindings rather than
        /// sharing one set.
        /// </summary>
        private DataTemplate CreateAssetSelectorItemTemplate()
        {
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
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // The star column takes the width left over for the text, while the auto column is
                // only as wide as the checkbox.
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var tapGesture = new TapGestureRecognizer();
                // The source is the page, so the command is read from the page's BindingContext
                // and not from the row item, which is the cell's own BindingContext.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewAssetDetailCommand", source: this));
                // With no source, this binding resolves against the row item, so the parameter is
                // that row's asset.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("ERPAsset"));
                itemGrid.GestureRecognizers.Add(tapGesture);

                var titleSpan = new Span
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
                var codeSpan = new Span
                {
                    FontSize = 18,
                    FontAttributes = FontAttributes.Bold
                };
                codeSpan.SetBinding(Span.TextProperty, "ERPAsset.code");

                var formattedCode = new FormattedString();
                formattedCode.Spans.Add(titleSpan);
                formattedCode.Spans.Add(separatorSpan);
                formattedCode.Spans.Add(codeSpan);

                var codeLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FormattedText = formattedCode
                };
                Grid.SetRow(codeLabel, 0);
                Grid.SetColumn(codeLabel, 0);
                itemGrid.Children.Add(codeLabel);

                var brandLabel = new Label();
                Grid.SetRow(brandLabel, 1);
                Grid.SetColumn(brandLabel, 0);
                brandLabel.SetBinding(Label.TextProperty, "ERPAsset.assetSpecBrandDisplay");
                itemGrid.Children.Add(brandLabel);

                var selectCheckBox = new CheckBox
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Color = (Color)FindResource("pixelBlue")
                };
                // The IsChecked property binds two-way by default, so ticking the box writes back
                // to the row's IsSelected.
                selectCheckBox.SetBinding(CheckBox.IsCheckedProperty, "IsSelected");

                var checkBoxHolder = new ContentView
                {
                    Content = selectCheckBox
                };
                Grid.SetRow(checkBoxHolder, 0);
                // Spanning both rows centres the checkbox vertically beside the code and brand
                // lines.
                Grid.SetRowSpan(checkBoxHolder, 2);
                Grid.SetColumn(checkBoxHolder, 1);
                itemGrid.Children.Add(checkBoxHolder);

                itemLayout.Children.Add(itemGrid);

                var line = new BoxView
                {
                    Style = (Style)FindResource("verticalLine")
                };
                itemLayout.Children.Add(line);

                return new ViewCell { View = itemLayout };
            });
        }

        /// <summary>
        /// Page-level entries win over application-level ones with the same key. If neither
        /// dictionary has the key, the application dictionary's indexer throws
        /// KeyNotFoundException.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
