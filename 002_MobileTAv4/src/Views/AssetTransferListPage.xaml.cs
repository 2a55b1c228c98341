/*
 * Builds the asset-transfer list page entirely in code: a scrolling list bound to
 * AssetTransferList, a filter panel, and a loading overlay, all stacked full-size in one
 * AbsoluteLayout. InitializeComponent creates the views with bindings by property name only, and
 * the constructor then sets the view model as BindingContext so those bindings resolve. IsFilter
 * switches between the list and the filter panel, and IsLoading shows the overlay.
 */
using MobileTAv4.Resources;
using MobileTAv4.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using iOSPicker = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker;
using iOSUpdateMode = Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode;

namespace MobileTAv4.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AssetTransferListPage : ContentPage
	{
		private AssetTransferListPage contentPage;
		/// <summary>
		/// Kept as fields so the constructor can reorder these children after InitializeComponent
		/// has created them.
		/// </summary>
		private AbsoluteLayout absLayout;
		private ContentView loading_layout;
		private Grid filter;
		private ContentView documentDateFilter;
		private ContentView documentDateToFilter;

		/// <summary>
		/// readOnly: the user sees only their own transfers and cannot add one.
		/// </summary>
		public AssetTransferListPage(bool readOnly = false)
		{
			InitializeComponent();
			var vm = new AssetTransferPageViewModel(readOnly);
			// Pages the view model asks to open are pushed onto this page's navigation stack.
			vm.OnPushPage += (sender, page) => Navigation.PushAsync(page);
			// The filter goes above the list and the loading overlay above both.
			absLayout.RaiseChild(filter);
			// Raising the overlay last matters: it was added first, so it starts at the bottom,
			// and raising it after the filter puts it above both.
			absLayout.RaiseChild(loading_layout);
			// Set after all views exist, so every binding created above resolves against this view
			// model at once.
			BindingContext = vm;
		}

		private void InitializeComponent()
		{
			contentPage = this;
			SetBinding(TitleProperty, new Binding("PageTitle"));

			var filterToolbarItem = new IconToolbarItem { Priority = 0 };
			filterToolbarItem.SetValue(IconToolbarItem.ToolbarIconProperty, "fas-filter");
			filterToolbarItem.SetBinding(MenuItem.CommandProperty, new Binding("FilterToggleCommand"));
			filterToolbarItem.SetValue(IconToolbarItem.IconColorProperty, Color.White);
			ToolbarItems.Add(filterToolbarItem);

			var addToolbarItem = new IconToolbarItem { Priority = 0 };
			addToolbarItem.SetValue(IconToolbarItem.ToolbarIconProperty, "fas-plus");
			addToolbarItem.SetBinding(MenuItem.CommandProperty, new Binding("AddAssetTransferCommand"));
			addToolbarItem.SetValue(IconToolbarItem.IconColorProperty, Color.White);
			addToolbarItem.SetBinding(IconToolbarItem.IsVisibleProperty, new Binding("ReadOnly", converter: FindResource<IValueConverter>("boolInvert")));
			ToolbarItems.Add(addToolbarItem);

			absLayout = new AbsoluteLayout();

			// Loading overlay
			var activityIndicator = new ActivityIndicator
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			activityIndicator.SetBinding(IsVisibleProperty, new Binding("IsLoading"));
			activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsLoading"));

			loading_layout = new ContentView
			{
				BackgroundColor = Color.FromHex("#80000000"),
				Content = activityIndicator
			};
			SetFullBounds(loading_layout);
			loading_layout.SetBinding(IsVisibleProperty, new Binding("IsLoading"));
			absLayout.Children.Add(loading_layout);

			// Transfer list
			var listLayout = new StackLayout
			{
				Padding = new Thickness(0),
				Spacing = 0
			};
			listLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("AssetTransferList"));
			BindableLayout.SetItemTemplate(listLayout, new DataTemplate(LoadAssetTransferItemTemplate));

			var listScrollView = new ScrollView
			{
				Padding = new Thickness(0),
				Content = listLayout
			};
			SetFullBounds(listScrollView);
			listScrollView.SetBinding(IsVisibleProperty, new Binding("IsFilter", converter: FindResource<IValueConverter>("boolInvert")));
			absLayout.Children.Add(listScrollView);

			// Filter panel
			var filterLayout = new StackLayout
			{
				Padding = new Thickness(15, 12),
				Spacing = 5,
				Orientation = StackOrientation.Vertical
			};

			filterLayout.Children.Add(CreateSectionLabel("TransferType_Transfer"));
			filterLayout.Children.Add(CreateFrame(CreateSelector(
				"TransferTypeSelectCommand", "TransferTypeText", "TransferTypeTextColor",
				"TransferTypeIcon", "TransferTypeIconColor", "TransferTypeToggleCommand")));

			filterLayout.Children.Add(CreateSectionLabel("Status"));
			var statusFrame = CreateFrame(CreateSelector(
				"TransferStatusSelectCommand", "TransferStatusText", "TransferStatusTextColor",
				"TransferStatusIcon", "TransferStatusIconColor", "TransferStatusToggleCommand"));
			statusFrame.SetBinding(BackgroundColorProperty, new Binding("TransferStatusBackColor"));
			filterLayout.Children.Add(statusFrame);

			filterLayout.Children.Add(CreateSectionLabel("SourceOrganization"));
			filterLayout.Children.Add(CreateFrame(CreateSelector(
				"SourceOrgSelectCommand", "SelectedSourceOrgText", "SelectedSourceOrgTextColor",
				"SelectedSourceOrgIcon", "SelectedSourceOrgIconColor", "SourceOrgToggleCommand")));

			filterLayout.Children.Add(CreateSectionLabel("TargetOrganization"));
			filterLayout.Children.Add(CreateFrame(CreateSelector(
				"TargetOrgSelectCommand", "SelectedTargetOrgText", "SelectedTargetOrgTextColor",
				"SelectedTargetOrgIcon", "SelectedTargetOrgIconColor", "TargetOrgToggleCommand")));

			filterLayout.Children.Add(CreateSectionLabel("TransferDate_Transfer"));
			documentDateFilter = CreateDateFilter("TransferDate_Transfer", "TransferDateFrom", "TransferDateFromColor");
			filterLayout.Children.Add(CreateFrame(documentDateFilter));

			filterLayout.Children.Add(CreateSectionLabel("To"));
			documentDateToFilter = CreateDateFilter("To", "TransferDateTo", "TransferDateToColor");
			filterLayout.Children.Add(CreateFrame(documentDateToFilter));

			var filterScrollView = new ScrollView { Content = filterLayout };
			Grid.SetRow(filterScrollView, 0);

			var searchButton = new Button
			{
				Style = FindResource<Style>("btnBlue"),
				Text = Translate("Search")
			};
			Grid.SetColumn(searchButton, 0);
			searchButton.SetBinding(Button.CommandProperty, new Binding("SearchCommand"));

			var clearButton = new Button
			{
				Style = FindResource<Style>("btnGray"),
				Text = Translate("Clear")
			};
			Grid.SetColumn(clearButton, 1);
			clearButton.SetBinding(Button.CommandProperty, new Binding("ClearCommand"));

			var buttonGrid = new Grid
			{
				Style = FindResource<Style>("btmGrid"),
				ColumnSpacing = 10,
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = GridLength.Star }
				}
			};
			Grid.SetRow(buttonGrid, 1);
			buttonGrid.Children.Add(searchButton);
			buttonGrid.Children.Add(clearButton);

			filter = new Grid
			{
				RowSpacing = 0,
				RowDefinitions =
				{
					new RowDefinition { Height = GridLength.Star },
					new RowDefinition { Height = GridLength.Auto }
				}
			};
			filter.SetBinding(IsVisibleProperty, new Binding("IsFilter"));
			SetFullBounds(filter);
			filter.Children.Add(filterScrollView);
			filter.Children.Add(buttonGrid);
			absLayout.Children.Add(filter);

			Content = absLayout;
		}

		private static void SetFullBounds(View view)
		{
			// With AbsoluteLayoutFlags.All the rectangle is proportional, so (0, 0, 1, 1) means
			// the whole width and height of the layout.
			AbsoluteLayout.SetLayoutFlags(view, AbsoluteLayoutFlags.All);
			AbsoluteLayout.SetLayoutBounds(view, new Rectangle(0, 0, 1, 1));
		}

		private static Label CreateSectionLabel(string textKey)
		{
			return new Label
			{
				Text = Translate(textKey),
				FontSize = 18,
				FontAttributes = FontAttributes.Bold
			};
		}

		private static Frame CreateFrame(View content)
		{
			var rowLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
			rowLayout.Children.Add(content);

			return new Frame
			{
				CornerRadius = 10f,
				BorderColor = Color.Gray,
				HasShadow = false,
				Margin = new Thickness(0),
				Padding = new Thickness(0),
				IsClippedToBounds = true,
				Content = rowLayout
			};
		}

		/// <summary>
		/// CreateSelector returns a StackLayout, so selector rows bind to this overload and are not
		/// wrapped again; date filters, being ContentViews, go through the View overload above.
		/// </summary>
		private static Frame CreateFrame(StackLayout rowLayout)
		{
			return new Frame
			{
				CornerRadius = 10f,
				BorderColor = Color.Gray,
				HasShadow = false,
				Margin = new Thickness(0),
				Padding = new Thickness(0),
				IsClippedToBounds = true,
				Content = rowLayout
			};
		}

		private static StackLayout CreateSelector(string selectCommandPath, string textPath, string textColorPath, string iconPath, string iconColorPath, string toggleCommandPath)
		{
			// InputTransparent lets taps on the text reach textView's recognizer, which runs the
			// select command.
			var label = new Label
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				InputTransparent = true,
				Margin = new Thickness(5),
				FontSize = 18
			};
			label.SetBinding(Label.TextProperty, new Binding(textPath));
			label.SetBinding(Label.TextColorProperty, new Binding(textColorPath));

			var textView = new ContentView
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(0),
				Padding = new Thickness(5, 10),
				Content = label
			};
			var selectTap = new TapGestureRecognizer();
			selectTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(selectCommandPath));
			textView.GestureRecognizers.Add(selectTap);

			var icon = new IconImage
			{
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(0, 0, 15, 0)
			};
			icon.SetBinding(IconImage.IconProperty, new Binding(iconPath));
			icon.SetValue(IconImage.IconSizeProperty, 20d);
			icon.SetBinding(IconImage.IconColorProperty, new Binding(iconColorPath));
			// Tapping the icon runs the separate toggle command instead of the select command.
			var toggleTap = new TapGestureRecognizer();
			toggleTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(toggleCommandPath));
			icon.GestureRecognizers.Add(toggleTap);

			var rowLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
			rowLayout.Children.Add(textView);
			rowLayout.Children.Add(icon);
			return rowLayout;
		}

		private static ContentView CreateDateFilter(string placeHolderKey, string datePath, string colorPath)
		{
			var datePicker = new ClearableDatePicker();
			// On iOS the bound date updates only when the user finishes picking, not on each wheel
			// change.
			datePicker.SetValue(iOSPicker.UpdateModeProperty, iOSUpdateMode.WhenFinished);
			datePicker.SetValue(ClearableDatePicker.IsBorderlessProperty, true);
			datePicker.DoneText = Translate("OK");
			datePicker.ClearText = Translate("Clear");
			datePicker.PlaceHolder = Translate(placeHolderKey);
			// Binds a nullable date, so the filter can be left empty or cleared with ClearText.
			datePicker.SetBinding(ClearableDatePicker.NullableDateProperty, new Binding(datePath));
			datePicker.SetBinding(DatePicker.TextColorProperty, new Binding(colorPath));

			return new ContentView
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(0),
				Padding = new Thickness(5),
				Content = datePicker
			};
		}

		private static string Translate(string key)
		{
			// Calls the markup extension directly with no service provider to get the localized
			// string for the key.
			return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
		}

		private static T FindResource<T>(string key)
		{
			// A direct cast, so a stored value of another type throws instead of returning
			// default.
			return (T)Application.Current.Resources[key];
		}
	}
}
