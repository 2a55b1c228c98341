/*
 * Builds in code the view for one row of the asset transfer list. A grid shows four stacked detail
 * lines in a stretching left column and a status label on the right, with a styled separator
 * underneath. Tapping the row runs a command on the page's view model and passes the row's item.
 * The helper methods create labels placed in a grid row and formatted strings whose spans bind to
 * item properties, some with a caption in front.
 */
namespace MobileTAv4.Views
{
    using MobileTAv4.Helpers;
    using MobileTAv4.Models;
    using MobileTAv4.Models.CyraRo;
    using MobileTAv4.Resources;
    using MobileTAv4.ViewModels;
    using System;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class AssetTransferListPage : ContentPage
    {
        private View LoadAssetTransferItemTemplate()
        {
            var itemLayout = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0
            };

            var tapGesture = new TapGestureRecognizer();
            // The source is the page, so the path resolves through the page's BindingContext
            // rather than the row item, which is the row's own context.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.AssetTransferSelectedCommand", source: this));
            // The "." path passes the whole bound item as the command parameter.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            itemLayout.GestureRecognizers.Add(tapGesture);

            // The star column takes the remaining width for the details. The auto column is sized
            // to the status text.
            var grid = new Grid
            {
                Padding = new Thickness(15, 5),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            var codeLabel = CreateDetailLabel(0, 16);
            codeLabel.FontAttributes = FontAttributes.Bold;
            codeLabel.FormattedText = CreateCaptionedText("AssetTransferCode", "Code");
            grid.Children.Add(codeLabel);

            var dateLabel = CreateDetailLabel(1, 16);
            dateLabel.FormattedText = CreateCaptionedText("TransferDate_Transfer", "TransferDateDisplay");
            grid.Children.Add(dateLabel);

            var officerLabel = CreateDetailLabel(2, 16);
            officerLabel.FormattedText = CreateBoundText("SourceOfficerFullName");
            grid.Children.Add(officerLabel);

            var typeLabel = CreateDetailLabel(3, 16);
            typeLabel.FormattedText = CreateBoundText("TransferTypeDisplay");
            grid.Children.Add(typeLabel);

            // Made as a detail label, but the next lines move it to column 1 and span all four
            // rows. Its centered vertical options then center it against the whole row.
            var statusLabel = CreateDetailLabel(0, 14);
            Grid.SetRowSpan(statusLabel, 4);
            Grid.SetColumn(statusLabel, 1);
            statusLabel.SetBinding(Label.TextProperty, "StatusName");
            statusLabel.TextColor = Color.Black;
            grid.Children.Add(statusLabel);

            itemLayout.Children.Add(grid);

            var separator = new BoxView();
            // The style is looked up by key at runtime and re-applied if that resource changes.
            separator.SetDynamicResource(VisualElement.StyleProperty, "verticalLine");
            itemLayout.Children.Add(separator);

            return itemLayout;
        }

        /// <summary>
        /// Places the label in the given row of column 0, and callers may move it afterwards.
        /// </summary>
        private static Label CreateDetailLabel(int row, double fontSize)
        {
            var label = new Label
            {
                FontSize = fontSize,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap
            };
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 0);
            return label;
        }

        /// <summary>
        /// Makes three spans: the result of Translate on the key, a space, then a span bound to the
        /// path. For example, ("AssetTransferCode", "Code") shows that caption followed by the
        /// item's Code.
        /// </summary>
        private static FormattedString CreateCaptionedText(string captionKey, string path)
        {
            var text = new FormattedString();
            text.Spans.Add(new Span { Text = Translate(captionKey) });
            text.Spans.Add(new Span { Text = " " });
            var valueSpan = new Span();
            valueSpan.SetBinding(Span.TextProperty, path);
            text.Spans.Add(valueSpan);
            return text;
        }

        /// <summary>
        /// Makes a single bound span with no caption.
        /// </summary>
        private static FormattedString CreateBoundText(string path)
        {
            var text = new FormattedString();
            var valueSpan = new Span();
            valueSpan.SetBinding(Span.TextProperty, path);
            text.Spans.Add(valueSpan);
            return text;
        }
    }
}
