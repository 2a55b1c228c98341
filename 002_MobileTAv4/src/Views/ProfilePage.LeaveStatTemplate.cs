/*
 * Builds the visual row for one leave-statement entry: a tappable vertical stack holding a
 * horizontal row and a separator line underneath. The row shows the bold leave type name, then a
 * read-only linear gauge stacked above a right-aligned statistic label. Every displayed value
 * comes from bindings on the row's BindingContext. The tap command is instead resolved against
 * contentPage's BindingContext.
 */
using C1.Xamarin.Forms.Gauge;
using MobileTAv4.Services;
using Xamarin.Forms;

namespace MobileTAv4.Views
{
    public partial class ProfilePage : ContentPage, IPageManager
    {
        #region Leave Statement Template

        View CreateLeaveStatItem()
        {
            var itemLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 50
            };

            var tap = new TapGestureRecognizer();
            // The source is contentPage because the row's own BindingContext is the list item,
            // which does not hold the command.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.LeaveStatCommand", source: contentPage));
            // The "." path passes the whole bound item as the command parameter, so the handler
            // knows which leave type was tapped.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            itemLayout.GestureRecognizers.Add(tap);

            var rowLayout = new StackLayout
            {
                Padding = new Thickness(15, 0),
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 49
            };

            var lblLeaveType = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 150,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = 16
            };
            lblLeaveType.SetBinding(Label.TextProperty, "LeaveTypeName");
            rowLayout.Children.Add(lblLeaveType);

            var statLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 2
            };

            var gauge = new C1LinearGauge();
            // The gauge is display-only, and its value, range and pointer colour all follow the
            // item's properties under their names as spelled.
            gauge.SetValue(C1Gauge.IsReadOnlyProperty, true);
            gauge.SetBinding(C1Gauge.ValueProperty, "GuageValue");
            gauge.SetBinding(C1Gauge.MaxProperty, "GuageMax");
            gauge.SetBinding(C1Gauge.MinProperty, "GuageMin");
            gauge.SetBinding(C1Gauge.PointerColorProperty, "PointerColor");
            gauge.SetValue(C1Gauge.ThicknessProperty, 0.5);
            gauge.SetValue(C1LinearGauge.DirectionProperty, LinearGaugeDirection.Right);
            gauge.SetValue(C1Gauge.ShowRangesProperty, true);
            gauge.HorizontalOptions = LayoutOptions.FillAndExpand;
            gauge.HeightRequest = 10;
            statLayout.Children.Add(gauge);

            var lblLeaveStat = new Label
            {
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = 16
            };
            lblLeaveStat.SetBinding(Label.TextProperty, "LeaveStatText");
            statLayout.Children.Add(lblLeaveStat);

            rowLayout.Children.Add(statLayout);
            itemLayout.Children.Add(rowLayout);

            object lineStyle;
            // The page's own dictionary is checked first, then the application's. If neither has
            // the key, or the entry is not a Style, the BoxView is given a null style and keeps
            // its default look.
            if (!Resources.TryGetValue("verticalLine", out lineStyle))
                Application.Current.Resources.TryGetValue("verticalLine", out lineStyle);

            var line = new BoxView
            {
                Style = lineStyle as Style
            };
            itemLayout.Children.Add(line);

            return itemLayout;
        }

        #endregion
    }
}
