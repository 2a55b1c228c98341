using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileTAv4.ViewModels;
using MobileTAv4.Services;
using MobileTAv4.Resources;
using XLabs.Ioc;
using MobileTAv4.Templates;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetBorrowFormAddItemsPage : ContentPage
    {
        public AssetBorrowFormAddItemsPage()
        {
            InitializeComponent();

            // The view model gets a reference to this page only on Android; on other platforms
            // AppPage keeps whatever value it already had.
            if (Device.RuntimePlatform == Device.Android)
            {
                (this.BindingContext as AssetBorrowFormViewModel).AppPage = this;
            }

            // Builds each template in the back button's resources once up front, so a faulty
            // template throws during page construction rather than on first use.
            foreach (DataTemplate dt in this.btnBack.Resources.Values)
            {
                dt.CreateContent();
            }
        }

        /// <summary>
        /// Builds one list row: the code and the brand/spec on two auto-height rows in a star-width
        /// column, with the tick box spanning both rows in an auto-width column to the right.
        /// </summary>
        private DataTemplate CreateErpAssetSelectorTemplate()
        {
            // Checks page resources first and then falls back to the application resources, which
            // throws if the key is in neither.
            object FindResource(string key)
            {
                if (this.Resources != null && this.Resources.TryGetValue(key, out object value))
                {
                    return value;
                }
                return Application.Current.Resources[key];
            }

            return new DataTemplate(() =>
            {
                var tapGesture = new TapGestureRecognizer();
                // The binding source is the page, so the command comes from the page's view model
                // and not from the row's own binding context.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewAssetDetailCommand", source: this));
                // The tap passes the row's ERPAsset to the command, not the selector wrapping it.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("ERPAsset"));

                var assetCodeText = new FormattedString();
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

                var selectedCheckBox = new CheckBox
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Color = (Color)FindResource("pixelBlue")
                };
                selectedCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsSelected"));

                var checkBoxContainer = new ContentView
                {
                    Content = selectedCheckBox
                };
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

                return new ViewCell
                {
                    View = itemLayout
                };
            });
        }

        /// <summary>
        /// Is async void, so the await below does not hold up the code that raised the event.
        /// </summary>
        private async void DataTemplateCell_Completed(object sender, System.EventArgs e)
        {
            var dataTemplateCell = sender as DataTemplateCell;

            // Throws if the sender is not a DataTemplateCell or its binding context is not an
            // ERPAssetSelector; the cast result is not checked, so the exception is caught only
            // inside VoidSelectERPCommand, not here.
            await this.VoidSelectERPCommand((dataTemplateCell.BindingContext as Models.CyraRo.ERPAssetSelector).ERPAsset);
        }

        private async Task VoidSelectERPCommand(object param)
        {
            try
            {
                Models.CyraRo.ERPAsset erpAsset = param as Models.CyraRo.ERPAsset;
                AssetBorrowFormViewModel assetBorrowFormViewModel = (this.BindingContext as AssetBorrowFormViewModel);

                if (erpAsset != null)
                {
                    // Runs for every non-null asset, before the code and spec checks, so the tick
                    // is felt even when no alert follows.
                    App.globalMethods.VibrateTick(); // vibrate tick even user select case but this case is in searching.

                    /// check all is contain erpAsset.code or ERPAsset.assetSpecBrandDisplay
                    if (erpAsset.code != null && erpAsset?.assetSpecBrandDisplay != null)
                    {
                        // An entry counts as a duplicate when any selected row shares either the
                        // code or the brand/spec text, so two different assets with the same brand
                        // and spec text also trigger the warning.
                        if ((assetBorrowFormViewModel.ERPAssetSelectorList.Where(Item => Item.ERPAsset.code == erpAsset.code || Item.ERPAsset.assetSpecBrandDisplay == erpAsset.assetSpecBrandDisplay).ToList<Models.CyraRo.ERPAssetSelector>()).Any(Item => Item.IsSelected == true))
                        {
                            // The flag is set on SelectedErpAssetSelector, not on the row matched
                            // by the query above, so this relies on the view model keeping that
                            // property pointed at the tapped row.
                            assetBorrowFormViewModel.SelectedErpAssetSelector.IsSelected = true;
                            await App.globalMethods.DisplayAlertTranslate("assetisduplicatetolistalready", ResolveUtils.GetImageSource("asset"), Constants.Ruby);
                        }
                        else
                        {
                            assetBorrowFormViewModel.SelectedErpAssetSelector.IsSelected = false;
                            await App.globalMethods.DisplayAlertTranslate("assetisavaliableincompletedlist", ResolveUtils.GetImageSource("asset"), Constants.PixelBlue);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure here is only logged, never rethrown, which matters because the
                // caller is async void and could not catch it.
                App.globalMethods.AddExceptionToLog("VoidSelectERPCommand " + ex.ToString(), (this.BindingContext as AssetBorrowFormViewModel).ServiceLogs);
            }
        }
    }
}
