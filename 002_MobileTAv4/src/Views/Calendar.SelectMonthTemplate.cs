/*
 * Builds the row template for the month-selection list and looks up style resources by walking up
 * the element tree. Each row is a vertical stack whose background and label text bind to the
 * item's BackColor and Display, followed by a styled divider line. FindStaticResource checks each
 * ancestor's Resources, then the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace MobileTAv4.Views
{
	public partial class Calendar : ContentView
	{
		private DataTemplate CreateSelectMonthItemTemplate()
		{
			return new DataTemplate(() =>
			{
				var itemLayout = new StackLayout
				{
					Orientation = StackOrientation.Vertical,
					Spacing = 0d,
					Margin = new Thickness(0d),
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				itemLayout.SetBinding(VisualElement.BackgroundColorProperty, "BackColor");

				var displayLabel = new Label
				{
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center
				};
				displayLabel.SetBinding(Label.TextProperty, "Display");
				// The source is this Calendar rather than the row item, so every row takes one
				// shared font size from the control's own BindingContext.
				displayLabel.SetBinding(Label.FontSizeProperty, new Binding("BindingContext.ControlSize.SelectMonthListFontSize", source: this));
				// Looked up once as each row is built, so later resource changes do not reach
				// existing rows.
				displayLabel.TextColor = (Color)FindStaticResource("pixelGray");
				itemLayout.Children.Add(displayLabel);

				var gridLine = new StackLayout
				{
					Style = (Style)FindStaticResource("gridLine")
				};
				itemLayout.Children.Add(gridLine);

				return new ViewCell { View = itemLayout };
			});
		}

		private object FindStaticResource(string key)
		{
			// Searches from this control outward, so the nearest ancestor that defines the key
			// wins over outer ones.
			for (Element element = this; element != null; element = element.Parent)
			{
				if (element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue(key, out var value))
					return value;
			}
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
				return appValue;
			// Null means no ancestor and no application dictionary holds the key.
			return null;
		}
	}
}
