/*
 * Builds the row layout for one item in the approval list on this page. A single method creates a
 * new cell and new views on each call, so no two rows share controls. Each view is bound by
 * property name to the row's binding context. The views sit in a three-row grid, and a divider
 * styled from the page's resources goes below the grid.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileTAv4.Services;
using MobileTAv4.Views;

namespace MobileTAv4.Views
{
    public partial class AOTApprovalPage : ContentPage, IMemoryCleaner
    {
        /// <summary>
        /// Returns a ViewCell typed as object. Its views bind to getMemberFace, proceedStatus,
        /// fullName, icon, leaveTypeName, date and time on the row's binding context.
        /// </summary>
        private object LoadDataTemplate()
        {
            // A 48×48 image cropped to fill and clipped to a circle, matching the 48-unit first
            // grid column.
            var memberFace = new FFImageLoading.Forms.CachedImage
            {
                Aspect = Aspect.AspectFill,
                WidthRequest = 48,
                HeightRequest = 48,
                VerticalOptions = LayoutOptions.Center,
                Transformations = {
                    new FFImageLoading.Transformations.CircleTransformation(),
                }
            };
            // A one-way binding, so changes to the image view never write back to the bound item.
            memberFace.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty,
                new Binding("getMemberFace", BindingMode.OneWay) { UpdateSourceEventName = "BindingContextChanged" });

            // The narrow strip whose only job is to show a colour. It fills the full row height,
            // and its padding of 4 on each side gives it width.
            var statusBar = new StackLayout
            {
                Padding = new Thickness(4, 0, 4, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Center
            };
            // No converter is supplied, so proceedStatus must already yield a value the
            // BackgroundColor property accepts.
            statusBar.SetBinding(VisualElement.BackgroundColorProperty, "proceedStatus");

            // The bold name on the top row.
            var nameLabel = new Label
            {
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            nameLabel.SetBinding(Label.TextProperty, "fullName");

            // A leave-type icon at 15 units to match the 13-point text beside it.
            var leaveTypeIcon = new IconImage
            {
                IconSize = 15,
                WidthRequest = 15,
                HorizontalOptions = LayoutOptions.End,
                IconColor = Color.Black,
                VerticalOptions = LayoutOptions.Center
            };
            leaveTypeIcon.SetBinding(IconImage.IconProperty, "icon");

            // The leave-type text sits right of the icon in a shared horizontal stack.
            var leaveTypeLabel = new Label
            {
                FontSize = 13,
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            leaveTypeLabel.SetBinding(Label.TextProperty, "leaveTypeName");

            // Tail truncation keeps a long date inside the star column so it does not crowd out
            // the time in the auto column.
            var dateLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = 13,
                TextColor = Color.Gray,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            dateLabel.SetBinding(Label.TextProperty, "date");

            // The time aligns to the end of the auto column, whose width follows this text.
            var timeLabel = new Label
            {
                FontSize = 13,
                TextColor = Color.Gray,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center
            };
            timeLabel.SetBinding(Label.TextProperty, "time");

            // Three 25-unit rows add up to the 75-unit HeightRequest. In each child's numbers,
            // right and bottom are exclusive. For example, the status bar at 1, 2, 0, 3 takes
            // column 1 across rows 0 to 2.
            var grid = new Grid
            {
                HeightRequest = 75,
                Padding = new Thickness(5, 0, 5, 0),
                RowSpacing = 0,
                RowDefinitions = {
                    new RowDefinition { Height = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("25") }, // 0
                    new RowDefinition { Height = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("25") }, // 1
                    new RowDefinition { Height = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("25") }, // 2
                },
                ColumnDefinitions = {
                    new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("48") }, // 0
                    new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("18") }, // 1
                    new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("*") }, // 2
                    new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("auto") }, // 3
                    new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("10") }, // 4
                },
                Children = {
                    // left, right, top, bottom
                    { new StackLayout {
                        // Centres the avatar vertically across all three rows, which it spans.
                        VerticalOptions = LayoutOptions.Center,
                        Children = {
                            memberFace
                        }
                    }, 0, 1, 0, 3 },
                    { statusBar, 1, 2, 0, 3 },
                    { nameLabel, 2, 4, 0, 1 },
                    { new StackLayout {
                        // Spans columns 2 to 4, so this line can run under the chevron column,
                        // unlike the name, which stops at column 3.
                        Orientation = StackOrientation.Horizontal,
                        Children = {
                            leaveTypeIcon,
                            leaveTypeLabel
                        }
                    }, 2, 5, 1, 2 },
                    { dateLabel, 2, 3, 2, 3 },
                    { timeLabel, 3, 4, 2, 3 },
                    { new IconImage
                    {
                        // A chevron icon given as a fixed name string that spans all three rows of
                        // the last column.
                        Icon = "fa-angle-right",
                        IconSize = 20,
                        WidthRequest = 30,
                        HorizontalOptions = LayoutOptions.End,
                        IconColor = Color.FromRgb(25, 118, 210),
                        VerticalOptions = LayoutOptions.Center
                    }, 4, 5, 0, 3 },
                }
            };

            // The grid is stacked with zero spacing above a divider. The divider's look comes from
            // the "gridLine" entry in this page's Resources, which must exist as a Style before
            // this method runs.
            return new ViewCell
            {
                View = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    Children = {
                        grid,
                        new StackLayout
                        {
                            Style = (Style)this.Resources["gridLine"]
                        }
                    }
                }
            };
        }
    }
}
