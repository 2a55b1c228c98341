/*
 * Builds in code the view for one row of the page's event list: a vertical stack holding a
 * five-column grid and a separator line. Bindings without a source resolve against the row's own
 * item (time text, abbreviation, colors, icon, description). Bindings whose source is the
 * "contentPage" element read its BindingContext, so sizes and the tap command come from the page's
 * view model. Styles, colors and converters are fetched by key through FindStaticResource, which
 * checks page resources before application resources.
 */
using MobileTAv4.Services;
using Xamarin.Forms;

namespace MobileTAv4.Views
{
    public partial class Calendar2Page : ContentPage, IPageManager
    {
        private object LoadDataTemplate()
        {
            // Looked up once and shared by every source-bound binding below, so all rows read
            // sizes and the tap command from the same page element rather than from their own
            // item.
            object contentPage = this.FindByName<object>("contentPage");

            var rowLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0.0),
                Spacing = 0.0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Headless lets Xamarin.Forms skip creating a native view for this stack, which holds
            // only while the stack sets no background, gestures or other visual properties.
            CompressedLayout.SetIsHeadless(rowLayout, true);

            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5.0, 5.0),
                RowSpacing = 0.0
            };

            var tapGestureRecognizer = new TapGestureRecognizer();
            // The command lives on the page's view model, not on the item, so the path is resolved
            // against the page element's BindingContext.
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ItemTappedCommand", source: contentPage));
            // A "." path passes the whole row item as the command parameter, so the tapped event
            // reaches ItemTappedCommand.
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            grid.GestureRecognizers.Add(tapGestureRecognizer);

            // Only one row is ever defined; every child below is placed in row 0.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Column widths: 0 to 2 follow the page's ControlSize values, column 3 is Star and
            // takes whatever width is left, and column 4 is Auto and sizes to the chevron icon.
            var timeColumn = new ColumnDefinition();
            timeColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding("BindingContext.ControlSize.EventTimeWidth", source: contentPage));
            grid.ColumnDefinitions.Add(timeColumn);

            var inOutColumn = new ColumnDefinition();
            inOutColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding("BindingContext.ControlSize.FrameInOutWidth", source: contentPage));
            grid.ColumnDefinitions.Add(inOutColumn);

            var iconColumn = new ColumnDefinition();
            iconColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding("BindingContext.ControlSize.InoutFrameSize", source: contentPage));
            grid.ColumnDefinitions.Add(iconColumn);

            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var timeLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(timeLabel, 0);
            Grid.SetColumn(timeLabel, 0);
            timeLabel.SetBinding(Label.TextProperty, new Binding("fromTimeText"));
            timeLabel.SetBinding(Label.FontSizeProperty, new Binding("BindingContext.ControlSize.EventTimeFontSize", source: contentPage));
            timeLabel.SetBinding(Label.TextDecorationsProperty, new Binding("timeDecorations"));
            // FindStaticResource returns null for an unknown key; a null Style cast is harmless,
            // but the Color casts unbox and throw, so these color keys must exist in page or
            // application resources.
            timeLabel.Style = (Style)FindStaticResource("ListViewTopLabel");
            // Set after Style, so this local value wins over any TextColor setter in the
            // ListViewTopLabel style.
            timeLabel.TextColor = (Color)FindStaticResource("pixelDarkGray");
            grid.Children.Add(timeLabel);

            var inOutFrame = new Frame
            {
                CornerRadius = 5f,
                Padding = new Thickness(5.0, 0.0),
                Margin = new Thickness(0.0),
                HasShadow = false,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(inOutFrame, 0);
            Grid.SetColumn(inOutFrame, 1);
            // Background, border and text colors of the badge all pass through the converter
            // registered as "hexColorConverter", so the item supplies them as values that
            // converter accepts rather than as Color.
            inOutFrame.SetBinding(VisualElement.BackgroundColorProperty, new Binding("eventAbbvBackColor", converter: (IValueConverter)FindStaticResource("hexColorConverter")));
            inOutFrame.SetBinding(Frame.BorderColorProperty, new Binding("eventAbbvBorderColor", converter: (IValueConverter)FindStaticResource("hexColorConverter")));
            // Only the frame's height is bound; its width comes from column 1, whose width is
            // bound to FrameInOutWidth.
            inOutFrame.SetBinding(VisualElement.HeightRequestProperty, new Binding("BindingContext.ControlSize.FrameInOutHeight", source: contentPage));

            var inOutLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            inOutLabel.SetBinding(Label.FontSizeProperty, new Binding("BindingContext.ControlSize.InoutFontSize", source: contentPage));
            inOutLabel.SetBinding(Label.TextProperty, new Binding("eventAbbv"));
            inOutLabel.SetBinding(Label.TextColorProperty, new Binding("eventAbbvColor", converter: (IValueConverter)FindStaticResource("hexColorConverter")));
            inOutFrame.Content = inOutLabel;
            grid.Children.Add(inOutFrame);

            // Placed in column 2, whose width is InoutFrameSize, while the icon's own size comes
            // from EventIconSize; the two values are independent.
            var eventIcon = new IconImage();
            Grid.SetRow(eventIcon, 0);
            Grid.SetColumn(eventIcon, 2);
            eventIcon.SetBinding(IconImage.IconProperty, new Binding("eventIcon"));
            eventIcon.SetBinding(IconImage.IconSizeProperty, new Binding("BindingContext.ControlSize.EventIconSize", source: contentPage));
            eventIcon.Style = (Style)FindStaticResource("ListViewBottomIcon");
            eventIcon.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
            eventIcon.IconColor = (Color)FindStaticResource("pixelDarkGray");
            eventIcon.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            grid.Children.Add(eventIcon);

            var descriptionLabel = new Label();
            Grid.SetRow(descriptionLabel, 0);
            Grid.SetColumn(descriptionLabel, 3);
            descriptionLabel.SetBinding(Label.TextProperty, new Binding("displayDescription"));
            descriptionLabel.Style = (Style)FindStaticResource("ListViewBottomLabel");
            descriptionLabel.TextColor = (Color)FindStaticResource("pixelDarkGray");
            // Column 3 is the only Star column, so long descriptions are cut at the tail instead
            // of pushing the chevron out of column 4.
            descriptionLabel.LineBreakMode = LineBreakMode.TailTruncation;
            descriptionLabel.HorizontalTextAlignment = TextAlignment.Start;
            descriptionLabel.VerticalTextAlignment = TextAlignment.Center;
            descriptionLabel.VerticalOptions = LayoutOptions.Center;
            descriptionLabel.SetBinding(Label.FontSizeProperty, new Binding("BindingContext.ControlSize.EventDescSize", source: contentPage));
            descriptionLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
            grid.Children.Add(descriptionLabel);

            var navigationIcon = new IconImage();
            Grid.SetRow(navigationIcon, 0);
            Grid.SetColumn(navigationIcon, 4);
            // The chevron glyph is fixed for every row; only its visibility depends on the item.
            navigationIcon.SetValue(IconImage.IconProperty, "fas-angle-right");
            // Shown only when the item's hasNavigationId is true; when hidden, the Auto column 4
            // collapses and the description gains its width.
            navigationIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("hasNavigationId"));
            navigationIcon.SetBinding(IconImage.IconSizeProperty, new Binding("BindingContext.ControlSize.EventIconSize", source: contentPage));
            navigationIcon.IconColor = (Color)FindStaticResource("pixelBlue");
            navigationIcon.SetValue(View.HorizontalOptionsProperty, LayoutOptions.End);
            navigationIcon.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
            grid.Children.Add(navigationIcon);

            rowLayout.Children.Add(grid);

            // An empty stack whose look comes entirely from the "gridLine" style, drawn under the
            // grid as the row divider.
            var separator = new StackLayout();
            separator.Style = (Style)FindStaticResource("gridLine");
            rowLayout.Children.Add(separator);

            return rowLayout;
        }

        /// <summary>
        /// Resolves a resource key at runtime, trying the page's Resources first and then
        /// Application.Current.Resources, so a page-level entry overrides an application entry with
        /// the same key.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // Reached when neither dictionary has the key or no application exists; callers cast
            // the result directly.
            return null;
        }
    }
}
