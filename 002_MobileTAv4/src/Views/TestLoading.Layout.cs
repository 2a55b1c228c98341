/*
 * Builds the page's view tree in code: a centred frame with two stacked images, a focus mark, a
 * three-step indicator and a spinner, plus opacity pickers, a button and a dimming overlay.
 * Changing values come through bindings to property names on the binding context, chiefly
 * IsLoading and IsFaceDetecting.
 */
using System;
using MobileTAv4.Converters;
using MobileTAv4.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class TestLoading : ContentPage
	{
		private AbsoluteLayout absLayout;
		private Frame framLoading;
		private Image ClockingImg;
		private Image ProfileImg;
		private ActivityIndicator loading;
		private ContentView loading_layout;

		public TestLoading()
		{
			InitializeComponent();

		}

		private void InitializeComponent()
		{
			Title = "TestLoading";

			var labelStyle = new Style(typeof(Label));
			labelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 14d });

			var resources = new ResourceDictionary();
			resources.Add("boolInvert", new InvertBoolenConverter());
			resources.Add("dateInvert", new DateConverter());
			resources.Add(labelStyle);
			Resources = resources;

			absLayout = new AbsoluteLayout();

			framLoading = new Frame
			{
				Padding = new Thickness(15, 10),
				CornerRadius = 0,
				BorderColor = Color.FromRgb(47, 82, 143)
			};
			framLoading.SetBinding(Frame.HasShadowProperty, "IsFaceDetecting");
			framLoading.SetBinding(VisualElement.BackgroundColorProperty, "FrameBackColor");
			AbsoluteLayout.SetLayoutFlags(framLoading, AbsoluteLayoutFlags.PositionProportional);
			AbsoluteLayout.SetLayoutBounds(framLoading, new Rectangle(0.5, 0.5, 210, 310));
			framLoading.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");

			var frameLayout = new AbsoluteLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			var titleLabel = new Label
			{
				Text = "Face Recognition",
				FontSize = 18,
				TextColor = Color.Black
			};
			AbsoluteLayout.SetLayoutFlags(titleLabel, AbsoluteLayoutFlags.XProportional);
			AbsoluteLayout.SetLayoutBounds(titleLabel, new Rectangle(0.5, 0, AbsoluteLayout.AutoSize, 20));
			titleLabel.SetBinding(VisualElement.IsVisibleProperty, "IsFaceDetecting");
			frameLayout.Children.Add(titleLabel);

			ClockingImg = new Image
			{
				BackgroundColor = Color.Transparent,
				Aspect = Aspect.AspectFill,
				WidthRequest = 180
			};
			ClockingImg.SetBinding(Image.SourceProperty, "CheckInOutImageSource");
			AbsoluteLayout.SetLayoutFlags(ClockingImg, AbsoluteLayoutFlags.XProportional);
			AbsoluteLayout.SetLayoutBounds(ClockingImg, new Rectangle(0.5, 30, 180, 180));
			ClockingImg.SetBinding(VisualElement.IsVisibleProperty, "IsFaceDetecting");
			frameLayout.Children.Add(ClockingImg);

			ProfileImg = new Image
			{
				BackgroundColor = Color.Transparent,
				Aspect = Aspect.AspectFill,
				WidthRequest = 180
			};
			ProfileImg.SetBinding(Image.SourceProperty, "ProfileImageSource");
			AbsoluteLayout.SetLayoutFlags(ProfileImg, AbsoluteLayoutFlags.XProportional);
			AbsoluteLayout.SetLayoutBounds(ProfileImg, new Rectangle(0.5, 30, 180, 180));
			ProfileImg.SetBinding(VisualElement.IsVisibleProperty, "IsFaceDetecting");
			frameLayout.Children.Add(ProfileImg);

			var focusImage = new Image
			{
				Source = ImageSource.FromFile("focus_matrix3.png"),
				WidthRequest = 135,
				HeightRequest = 135,
				Aspect = Aspect.AspectFill
			};
			focusImage.SetBinding(VisualElement.IsVisibleProperty, "IsFaceDetecting");
			AbsoluteLayout.SetLayoutFlags(focusImage, AbsoluteLayoutFlags.XProportional);
			AbsoluteLayout.SetLayoutBounds(focusImage, new Rectangle(0.5, 57, 126, 126));
			frameLayout.Children.Add(focusImage);

			var stepsLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(0),
				Spacing = 0
			};
			AbsoluteLayout.SetLayoutFlags(stepsLayout, AbsoluteLayoutFlags.XProportional);
			AbsoluteLayout.SetLayoutBounds(stepsLayout, new Rectangle(0.5, 220, AbsoluteLayout.AutoSize, 30));
			stepsLayout.SetBinding(VisualElement.IsVisibleProperty, "IsFaceDetecting");

			stepsLayout.Children.Add(CreateStepFrame("1", "State1BackColor"));
			stepsLayout.Children.Add(CreateStepBar("State2BackColor"));
			stepsLayout.Children.Add(CreateStepFrame("2", "State2BackColor"));
			stepsLayout.Children.Add(CreateStepBar("State3BackColor"));
			stepsLayout.Children.Add(CreateStepFrame("3", "State3BackColor"));
			frameLayout.Children.Add(stepsLayout);

			var indicatorLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal
			};
			indicatorLayout.SetBinding(AbsoluteLayout.LayoutFlagsProperty, "IndicationLayoutFlags");
			indicatorLayout.SetBinding(AbsoluteLayout.LayoutBoundsProperty, "IndicatiorLayoutBound");

			loading = new ActivityIndicator
			{
				Color = Color.Gray,
				HorizontalOptions = LayoutOptions.Center
			};
			loading.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");
			loading.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
			loading.SetBinding(VisualElement.HeightRequestProperty, "IndicatorSize");
			loading.SetBinding(VisualElement.WidthRequestProperty, "IndicatorSize");
			indicatorLayout.Children.Add(loading);

			var detectingLabel = new Label
			{
				FontSize = 18,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				TextColor = Color.Black
			};
			detectingLabel.SetBinding(Label.TextProperty, "FaceDetectingText");
			detectingLabel.SetBinding(VisualElement.IsVisibleProperty, "IsFaceDetecting");
			indicatorLayout.Children.Add(detectingLabel);
			frameLayout.Children.Add(indicatorLayout);

			framLoading.Content = frameLayout;
			absLayout.Children.Add(framLoading);

			var settingsLayout = new StackLayout
			{
				Orientation = StackOrientation.Vertical
			};
			AbsoluteLayout.SetLayoutFlags(settingsLayout, AbsoluteLayoutFlags.PositionProportional);
			AbsoluteLayout.SetLayoutBounds(settingsLayout, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

			var opacityGrid = new Grid();
			opacityGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			opacityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			opacityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

			var profileOpacityLabel = new Label { Text = "ProfileImage Opacity" };
			Grid.SetRow(profileOpacityLabel, 0);
			Grid.SetColumn(profileOpacityLabel, 0);
			opacityGrid.Children.Add(profileOpacityLabel);

			var profileOpacityPicker = new Picker { Title = "Opacity" };
			profileOpacityPicker.SetBinding(Picker.ItemsSourceProperty, "OpacityList");
			profileOpacityPicker.SetBinding(Picker.SelectedItemProperty, new Binding("ProfileOpacity", BindingMode.TwoWay));
			Grid.SetRow(profileOpacityPicker, 0);
			Grid.SetColumn(profileOpacityPicker, 1);
			opacityGrid.Children.Add(profileOpacityPicker);

			var clockingOpacityLabel = new Label { Text = "ClockingImage Opacity" };
			Grid.SetRow(clockingOpacityLabel, 1);
			Grid.SetColumn(clockingOpacityLabel, 0);
			opacityGrid.Children.Add(clockingOpacityLabel);

			var clockingOpacityPicker = new Picker { Title = "Opacity" };
			clockingOpacityPicker.SetBinding(Picker.ItemsSourceProperty, "OpacityList");
			clockingOpacityPicker.SetBinding(Picker.SelectedItemProperty, new Binding("ClockingOpacity", BindingMode.TwoWay));
			Grid.SetRow(clockingOpacityPicker, 1);
			Grid.SetColumn(clockingOpacityPicker, 1);
			opacityGrid.Children.Add(clockingOpacityPicker);

			settingsLayout.Children.Add(opacityGrid);

			var showButton = new Button { Text = "btnShow" };
			showButton.Clicked += Button_Clicked;
			showButton.HorizontalOptions = LayoutOptions.Center;
			settingsLayout.Children.Add(showButton);
			absLayout.Children.Add(settingsLayout);

			loading_layout = new ContentView
			{
				BackgroundColor = Color.Black,
				Opacity = 0.5
			};
			AbsoluteLayout.SetLayoutFlags(loading_layout, AbsoluteLayoutFlags.All);
			AbsoluteLayout.SetLayoutBounds(loading_layout, new Rectangle(0, 0, 1, 1));
			loading_layout.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
			absLayout.Children.Add(loading_layout);

			Content = absLayout;
		}

		/// <summary>
		/// A 30-point square with corner radius 15, half its side, renders as a circle whose colour
		/// follows colorPath.
		/// </summary>
		private static Frame CreateStepFrame(string number, string colorPath)
		{
			var stepFrame = new Frame
			{
				Padding = new Thickness(0),
				WidthRequest = 30,
				HeightRequest = 30,
				CornerRadius = 15,
				VerticalOptions = LayoutOptions.Center
			};
			stepFrame.SetBinding(VisualElement.BackgroundColorProperty, colorPath);

			stepFrame.Content = new Label
			{
				Text = number,
				TextColor = Color.White,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = 15,
				Margin = new Thickness(1, 0, 0, 0)
			};
			return stepFrame;
		}

		/// <summary>
		/// The caller gives the bar before step N the same colour path as step N, so the bar
		/// changes colour together with the step it leads into.
		/// </summary>
		private static StackLayout CreateStepBar(string colorPath)
		{
			var stepBar = new StackLayout
			{
				Padding = new Thickness(0),
				Spacing = 0,
				HeightRequest = 5,
				WidthRequest = 45,
				VerticalOptions = LayoutOptions.Center
			};
			stepBar.SetBinding(VisualElement.BackgroundColorProperty, colorPath);
			return stepBar;
		}
    }
}
