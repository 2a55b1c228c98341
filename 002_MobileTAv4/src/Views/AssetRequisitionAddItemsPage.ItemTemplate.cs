/*
 * Builds the row template for the asset list on the requisition add-items page. Each row is a
 * ViewCell holding a grid: a bold "AssetCode : code" line over a brand line on the left, and a
 * checkbox on the right bound to the row's IsSelected. A tap on the grid runs
 * ViewAssetDetailCommand, found on contentPage's BindingContext, with the row's ERPAsset as the
 * parameter. A styled BoxView under the grid separates the rows.
 */
using System;
using Xamarin.Forms;

using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;

namespace MobileTAv4.Views
{
    public partial class AssetRequisitionAddItemsPage : ContentPage
    {
        private DataTemplate loadDataTemplate()
        {            
            // The factory runs once for each cell it creates, so every row gets its own controls.
            // Bindings without a Source resolve against that row's item.
            return new DataTemplate(() => {

                // The command lives on contentPage's BindingContext, not on the row item, so
                // Source is set here. The parameter below still binds to the row's ERPAsset.
                Binding viewAssetDetailCmdBinding = new Binding() {
                    Source = contentPage,
                    Path = "BindingContext.ViewAssetDetailCommand"
                };
                TapGestureRecognizer viewAssetDetailCmdGesRecognizer = new TapGestureRecognizer();
                viewAssetDetailCmdGesRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, viewAssetDetailCmdBinding);
                viewAssetDetailCmdGesRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ERPAsset");

                // The star column takes the remaining width for the text, and the auto column fits
                // the checkbox. The two auto rows hold the two text lines.
                Grid gridLayout = new Grid() {
                    Margin = new Thickness(0),
                    Padding = new Thickness(15, 5),
                    RowDefinitions = {
                        new RowDefinition {  Height = GridLength.Auto},
                        new RowDefinition {  Height = GridLength.Auto}
                    },
                    ColumnDefinitions = {
                        new ColumnDefinition {  Width = GridLength.Star},
                        new ColumnDefinition {  Width = GridLength.Auto}
                    },
                    RowSpacing = 5
                };

                gridLayout.GestureRecognizers.Add(viewAssetDetailCmdGesRecognizer);


                Label lblAssetId = new Label() {
                    FontAttributes = FontAttributes.Bold
                };
                Grid.SetRow(lblAssetId, 0);
                Grid.SetColumn(lblAssetId, 0);

                FormattedString formattedString = new FormattedString();

                // The caption is resolved once, when the cell is built, through TranslateExtension
                // with a null service provider. It is plain text, not a binding.
                Span spanAssetCode = new Span() {
                    Text = (string)new TranslateExtension { Text = "AssetCode" }.ProvideValue(null),
                    FontSize = 18,
                    FontAttributes = FontAttributes.Bold
                };

                Span spanColon = new Span() {
                    Text = " : ",
                    FontSize = 18,
                    FontAttributes = FontAttributes.Bold
                };

                Span spanDocumentCode = new Span() {
                    FontSize = 18,
                    FontAttributes = FontAttributes.Bold
                };
                // Only this span is bound. For an asset whose code is "A1", the label reads the
                // translated caption, then " : ", then "A1".
                spanDocumentCode.SetBinding(Span.TextProperty, "ERPAsset.code");

                formattedString.Spans.Add(spanAssetCode);
                formattedString.Spans.Add(spanColon);
                formattedString.Spans.Add(spanDocumentCode);


                lblAssetId.FormattedText = formattedString;


                gridLayout.Children.Add(lblAssetId);

                Label lblAssetSpecBrand = new Label();
                Grid.SetRow(lblAssetSpecBrand, 1);
                Grid.SetColumn(lblAssetSpecBrand, 0);


                lblAssetSpecBrand.SetBinding(Label.TextProperty, "ERPAsset.assetSpecBrandDisplay");


                gridLayout.Children.Add(lblAssetSpecBrand);


                // The wrapper spans both rows, so the centred checkbox sits in the vertical middle
                // of the two-line row.
                ContentView cvChkBx = new ContentView();
                Grid.SetRow(cvChkBx, 0);
                Grid.SetRowSpan(cvChkBx, 2);
                Grid.SetColumn(cvChkBx, 1);

                CheckBox chkBx = new CheckBox() {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Color = (Xamarin.Forms.Color)Application.Current.Resources["pixelBlue"]
                };

                Binding chkBxBinding = new Binding() {
                    Path = "IsSelected"
                };
                chkBx.SetBinding(CheckBox.IsCheckedProperty, chkBxBinding);
                cvChkBx.Content = chkBx;

                gridLayout.Children.Add(cvChkBx);

                StackLayout rslMainLayout = new StackLayout() {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = {
                        gridLayout,
                        new BoxView() {
                            Style = (Xamarin.Forms.Style)Application.Current.Resources["verticalLine"] } } };

                // The template must produce a Cell, so the layout is wrapped in a ViewCell.
                return new ViewCell() { View = rslMainLayout };
            });
        }
    }
}
