/*
 * Builds this page's view tree in code: an absolute layout holding a dimmed loading overlay and a
 * grid with a scrolling form above a bottom button bar. Most controls bind their text, colors,
 * visibility or editability by property name to the binding context, so the IsEdit, IsAdd,
 * IsLoading and BidPriceEnabled flags drive behavior. The boolInvert converter shows or enables a
 * control when its flag is false. Static helpers build the repeated pieces.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using MobileTAv4.Resources;
using iOSSpecific = Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace MobileTAv4.Views {
    public partial class AssetWriteOffGroupDetailPage : ContentPage {
        /// <summary>
        /// Reuses the page's name scope if one exists and registers the page, layout and overlay
        /// before assigning their fields.
        /// </summary>
        private void InitializeComponent() {
            var boolInvert = (IValueConverter)FindStaticResource("boolInvert");

            var layout = new AbsoluteLayout();
            var loadingView = new ContentView();

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("contentPage", this);
            if (StyleId == null) {
                StyleId = "contentPage";
            }
            nameScope.RegisterName("absLayout", layout);
            if (layout.StyleId == null) {
                layout.StyleId = "absLayout";
            }
            nameScope.RegisterName("loading_layout", loadingView);
            if (loadingView.StyleId == null) {
                loadingView.StyleId = "loading_layout";
            }
            contentPage = this;
            absLayout = layout;
            loading_layout = loadingView;

            Title = TranslateText("AssetWriteOffGroup");

            var assetToolbarItem = new IconToolbarItem { Priority = 0 };
            assetToolbarItem.SetValue(IconToolbarItem.ToolbarIconProperty, "fas-list");
            assetToolbarItem.SetBinding(MenuItem.CommandProperty, "AssetCommand");
            assetToolbarItem.SetValue(IconToolbarItem.IconColorProperty, Color.White);
            assetToolbarItem.SetBinding(IconToolbarItem.IsVisibleProperty, new Binding("IsAdd", converter: boolInvert));
            ToolbarItems.Add(assetToolbarItem);

            AbsoluteLayout.SetLayoutFlags(loadingView, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(loadingView, new Rectangle(0, 0, 1, 1));
            loadingView.BackgroundColor = Color.FromRgba(0, 0, 0, 128);
            loadingView.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            var loadingIndicator = new ActivityIndicator {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");
            loadingView.Content = loadingIndicator;
            layout.Children.Add(loadingView);

            var mainGrid = new Grid {
                RowDefinitions = {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                },
                RowSpacing = 0,
                BackgroundColor = Color.White
            };
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));

            var formLayout = new StackLayout {
                Padding = new Thickness(15, 12),
                Spacing = 5,
                Orientation = StackOrientation.Vertical
            };

            // Group name
            formLayout.Children.Add(CreateCaption(
                new Span { Text = TranslateText("GroupName") },
                new Span { Text = " " },
                new Span { Text = "*", TextColor = Color.Red }));
            var groupNameEditor = new BorderlessEditor {
                FontSize = 18,
                AutoSize = EditorAutoSizeOption.TextChanges
            };
            groupNameEditor.SetBinding(Editor.TextProperty, "GroupName");
            groupNameEditor.SetBinding(Editor.TextColorProperty, "GroupNameColor");
            groupNameEditor.SetBinding(VisualElement.InputTransparentProperty, new Binding("IsEdit", converter: boolInvert));
            groupNameEditor.SetBinding(VisualElement.BackgroundColorProperty, "GroupNameBackColor");
            var groupNameFrame = CreateFieldFrame(CreateSingleColumnGrid(CreateFieldHolder(groupNameEditor)));
            groupNameFrame.SetBinding(VisualElement.BackgroundColorProperty, "GroupNameBackColor");
            formLayout.Children.Add(groupNameFrame);

            // Bidder
            formLayout.Children.Add(CreateCaption(new Span { Text = TranslateText("Bidder") }));
            var bidderFrame = CreateFieldFrame(CreateSingleColumnGrid(CreateFieldHolder(CreateReadOnlyEditor("BidderName"))));
            bidderFrame.BackgroundColor = Color.WhiteSmoke;
            formLayout.Children.Add(bidderFrame);

            // Total bid price
            formLayout.Children.Add(CreateCaption(new Span { Text = TranslateText("TotalBidPrice") }));
            var totalBidPriceEntry = new BorderlessEntry {
                Placeholder = "",
                FontSize = 18,
                Keyboard = Keyboard.Numeric
            };
            totalBidPriceEntry.SetBinding(Entry.TextProperty, "TotalBidPriceDisplay");
            totalBidPriceEntry.SetBinding(VisualElement.InputTransparentProperty, new Binding("BidPriceEnabled", converter: boolInvert));
            totalBidPriceEntry.Focused += CostEntry_OnFocus;
            totalBidPriceEntry.Unfocused += CostEntry_UnFocus;
            totalBidPriceEntry.SetBinding(Entry.TextColorProperty, "TotalBidPriceColor");
            var totalBidPriceRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            totalBidPriceRow.Children.Add(CreateFieldHolder(totalBidPriceEntry));
            var totalBidPriceFrame = CreateFieldFrame(totalBidPriceRow);
            totalBidPriceFrame.SetBinding(VisualElement.BackgroundColorProperty, "TotalBidPriceBackColor");
            formLayout.Children.Add(totalBidPriceFrame);

            // Bid price type
            var priceTypeGroup = new StackLayout { Padding = new Thickness(5, 10) };
            priceTypeGroup.SetValue(RadioButtonGroup.GroupNameProperty, "priceType");
            priceTypeGroup.SetBinding(RadioButtonGroup.SelectedValueProperty, "BidPriceType");
            priceTypeGroup.Children.Add(CreatePriceTypeButton("AssetWriteOffBidPriceType1", "1", boolInvert));
            priceTypeGroup.Children.Add(CreatePriceTypeButton("AssetWriteOffBidPriceType2", "2", boolInvert));
            formLayout.Children.Add(priceTypeGroup);

            // Billing number
            formLayout.Children.Add(CreateCaption(new Span { Text = TranslateText("BillingNo") }));
            var billingNoFrame = CreateFieldFrame(CreateSingleColumnGrid(CreateFieldHolder(CreateReadOnlyEditor("BillingNo"))));
            billingNoFrame.BackgroundColor = Color.WhiteSmoke;
            formLayout.Children.Add(billingNoFrame);

            // Billing date
            formLayout.Children.Add(CreateCaption(new Span { Text = TranslateText("BillingDate") }));
            var billingDatePicker = new ClearableDatePicker();
            billingDatePicker.SetValue(iOSSpecific.Picker.UpdateModeProperty, iOSSpecific.UpdateMode.WhenFinished);
            billingDatePicker.SetValue(ClearableDatePicker.IsBorderlessProperty, true);
            billingDatePicker.DoneText = TranslateText("OK");
            billingDatePicker.ClearText = TranslateText("Clear");
            billingDatePicker.SetValue(VisualElement.InputTransparentProperty, true);
            billingDatePicker.SetValue(ClearableDatePicker.PlaceHolderProperty, "");
            billingDatePicker.SetBinding(ClearableDatePicker.NullableDateProperty, "BillingDate");
            billingDatePicker.SetValue(DatePicker.TextColorProperty, Color.Gray);
            var billingDateRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            billingDateRow.Children.Add(CreateFieldHolder(billingDatePicker));
            var billingDateFrame = CreateFieldFrame(billingDateRow);
            billingDateFrame.BackgroundColor = Color.WhiteSmoke;
            formLayout.Children.Add(billingDateFrame);

            var scrollView = new ScrollView { Content = formLayout };
            Grid.SetRow(scrollView, 0);
            mainGrid.Children.Add(scrollView);

            // Bottom buttons
            var bottomGrid = new Grid { Style = (Style)FindStaticResource("btmGrid") };
            Grid.SetRow(bottomGrid, 1);

            var saveButton = CreateCommandButton("btnBlue", "Save", "SaveCommand");
            Grid.SetColumn(saveButton, 0);
            Grid.SetRow(saveButton, 0);
            var cancelButton = CreateCommandButton("btnGray", "Cancel", "CancelCommand");
            Grid.SetColumn(cancelButton, 1);
            Grid.SetRow(cancelButton, 0);
            var saveCancelGrid = new Grid {
                Padding = new Thickness(0),
                ColumnSpacing = 10,
                ColumnDefinitions = {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            saveCancelGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAdd", converter: boolInvert));
            saveCancelGrid.Children.Add(saveButton);
            saveCancelGrid.Children.Add(cancelButton);

            var addButton = CreateCommandButton("btnBlue", "Add", "AddCommand");
            addButton.SetBinding(VisualElement.IsVisibleProperty, "IsAdd");

            var editModeGrid = CreateSingleColumnGrid(saveCancelGrid, addButton);
            editModeGrid.SetBinding(VisualElement.IsVisibleProperty, "IsEdit");
            bottomGrid.Children.Add(editModeGrid);

            var editButton = CreateCommandButton("btnBlue", "Edit", "EditCommand");
            var viewModeGrid = CreateSingleColumnGrid(editButton);
            viewModeGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit", converter: boolInvert));
            bottomGrid.Children.Add(viewModeGrid);

            mainGrid.Children.Add(bottomGrid);
            layout.Children.Add(mainGrid);

            Content = layout;
        }

        private static string TranslateText(string key) {
            // Gets the localized string from TranslateExtension without a service provider.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static object FindStaticResource(string key) {
            // Reads only application-level resources, not the page's own.
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Joins the spans in order into one bold label; the group name caption passes text, a
        /// space and a red asterisk.
        /// </summary>
        private static Label CreateCaption(params Span[] spans) {
            var text = new FormattedString();
            foreach (var span in spans) {
                text.Spans.Add(span);
            }
            return new Label {
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                FormattedText = text
            };
        }

        /// <summary>
        /// Zero padding plus clipping lets the inner background color fill the rounded corners.
        /// </summary>
        private static Frame CreateFieldFrame(View content) {
            return new Frame {
                CornerRadius = 10f,
                BorderColor = Color.Gray,
                HasShadow = false,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                Content = content
            };
        }

        private static ContentView CreateFieldHolder(View content) {
            return new ContentView {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(5),
                Content = content
            };
        }

        /// <summary>
        /// Children get no row or column, so they all overlap in one cell; their visibility
        /// bindings decide which one shows, such as save/cancel versus add.
        /// </summary>
        private static Grid CreateSingleColumnGrid(params View[] children) {
            var grid = new Grid {
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } }
            };
            foreach (var child in children) {
                grid.Children.Add(child);
            }
            return grid;
        }

        private static BorderlessEditor CreateReadOnlyEditor(string textPath) {
            var editor = new BorderlessEditor {
                TextColor = Color.Gray,
                InputTransparent = true,
                FontSize = 18,
                AutoSize = EditorAutoSizeOption.TextChanges,
                BackgroundColor = Color.WhiteSmoke
            };
            editor.SetBinding(Editor.TextProperty, textPath);
            return editor;
        }

        /// <summary>
        /// The value "1" or "2" is matched against the group's BidPriceType, and the button takes
        /// input only while IsEdit is true.
        /// </summary>
        private static RadioButton CreatePriceTypeButton(string textKey, string value, IValueConverter boolInvert) {
            var button = new RadioButton {
                Content = TranslateText(textKey),
                Value = value
            };
            button.SetBinding(RadioButton.TextColorProperty, "BidPriceTypeColor");
            button.SetBinding(VisualElement.InputTransparentProperty, new Binding("IsEdit", converter: boolInvert));
            return button;
        }

        private static Button CreateCommandButton(string styleKey, string textKey, string commandPath) {
            var button = new Button {
                Style = (Style)FindStaticResource(styleKey),
                Text = TranslateText(textKey)
            };
            button.SetBinding(Button.CommandProperty, commandPath);
            return button;
        }
    }
}
