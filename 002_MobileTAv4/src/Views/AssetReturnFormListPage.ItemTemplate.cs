/*
 * Builds, in code, the view for one asset return form row in the page's list. The view is a
 * two-column grid: the left column holds four stacked labels bound to the item's Code,
 * DisplayTransferDate, SourceOfficerFullName and DisplayTransferType, and the right column holds a
 * status label spanning all four rows. A separator line follows the grid. Tapping anywhere on the
 * row runs the page view model's AssetReturnFormSelectedCommand with the row's item.
 * CreateTemplateLabel gives every label the same alignment and wrapping.
 */
using MobileTAv4.Models;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using MobileTAv4.ViewModels;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static CarouselView.FormsPlugin.Abstractions.CarouselViewControl;
using static System.Net.Mime.MediaTypeNames;

namespace MobileTAv4.Views
{
    public partial class AssetReturnFormListPage : ContentPage
    {
        /// <summary>
        /// Each call builds a new, separate view tree, so it can serve as a template that is
        /// created once per displayed item.
        /// </summary>
        private View LoadAssetReturnFormTemplate()
        {
            var itemLayout = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0
            };

            var tapGesture = new TapGestureRecognizer();
            // The source is the page, so the path resolves against the page's BindingContext (its
            // view model). Without it, the binding would look for the command on the row's item.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.AssetReturnFormSelectedCommand", source: this));
            // "." binds to the row's own BindingContext, the list item, so the command receives
            // the form that was tapped.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            itemLayout.GestureRecognizers.Add(tapGesture);

            var itemGrid = new Grid
            {
                Padding = new Thickness(15, 5)
            };
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            // Column 0 takes all remaining width for the text lines, and column 1 shrinks to fit
            // the status text.
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // Creates four auto-height rows, indices 0 to 3, one for each left-column label placed
            // below.
            for (int row = 0; row < 4; row++)
            {
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            // Form code
            var codeLabel = CreateTemplateLabel(16);
            codeLabel.FontAttributes = FontAttributes.Bold;
            // The caption, a literal space and the value are separate spans, so only the value
            // span is bound. The label reads as caption, space, Code.
            var codeText = new FormattedString();
            codeText.Spans.Add(new Span { Text = Translate("ReturnForm_Code") });
            codeText.Spans.Add(new Span { Text = " " });
            var codeSpan = new Span();
            codeSpan.SetBinding(Span.TextProperty, new Binding("Code"));
            codeText.Spans.Add(codeSpan);
            codeLabel.FormattedText = codeText;
            Grid.SetRow(codeLabel, 0);
            Grid.SetColumn(codeLabel, 0);
            itemGrid.Children.Add(codeLabel);

            // Return date
            var transferDateLabel = CreateTemplateLabel(16);
            var transferDateText = new FormattedString();
            transferDateText.Spans.Add(new Span { Text = Translate("TransferDate_Return") });
            transferDateText.Spans.Add(new Span { Text = " " });
            var transferDateSpan = new Span();
            transferDateSpan.SetBinding(Span.TextProperty, new Binding("DisplayTransferDate"));
            transferDateText.Spans.Add(transferDateSpan);
            transferDateLabel.FormattedText = transferDateText;
            Grid.SetRow(transferDateLabel, 1);
            Grid.SetColumn(transferDateLabel, 0);
            itemGrid.Children.Add(transferDateLabel);

            // Source officer
            var sourceOfficerLabel = CreateTemplateLabel(16);
            var sourceOfficerText = new FormattedString();
            var sourceOfficerSpan = new Span();
            sourceOfficerSpan.SetBinding(Span.TextProperty, new Binding("SourceOfficerFullName"));
            sourceOfficerText.Spans.Add(sourceOfficerSpan);
            sourceOfficerLabel.FormattedText = sourceOfficerText;
            Grid.SetRow(sourceOfficerLabel, 2);
            Grid.SetColumn(sourceOfficerLabel, 0);
            itemGrid.Children.Add(sourceOfficerLabel);

            // Transfer type
            var transferTypeLabel = CreateTemplateLabel(16);
            var transferTypeText = new FormattedString();
            var transferTypeSpan = new Span();
            transferTypeSpan.SetBinding(Span.TextProperty, new Binding("DisplayTransferType"));
            transferTypeText.Spans.Add(transferTypeSpan);
            transferTypeText.Spans.Add(new Span { Text = " " });
            transferTypeLabel.FormattedText = transferTypeText;
            Grid.SetRow(transferTypeLabel, 3);
            Grid.SetColumn(transferTypeLabel, 0);
            itemGrid.Children.Add(transferTypeLabel);

            // Status
            var statusLabel = CreateTemplateLabel(14);
            // Status has no caption, so it binds Label.Text directly instead of using spans.
            statusLabel.SetBinding(Label.TextProperty, new Binding("DisplayStatus"));
            statusLabel.TextColor = Color.Black;
            Grid.SetRow(statusLabel, 0);
            // Starts at row 0 and spans all four rows. With VerticalOptions Center, this centres
            // the status against the whole text block.
            Grid.SetRowSpan(statusLabel, 4);
            Grid.SetColumn(statusLabel, 1);
            itemGrid.Children.Add(statusLabel);

            itemLayout.Children.Add(itemGrid);

            object verticalLineStyle;
            // Checks the page's own resources first and falls back to the application-wide
            // dictionary only when the key is missing and an Application exists. If neither has
            // the key, verticalLineStyle stays null.
            if (!Resources.TryGetValue("verticalLine", out verticalLineStyle) && Xamarin.Forms.Application.Current != null)
            {
                Xamarin.Forms.Application.Current.Resources.TryGetValue("verticalLine", out verticalLineStyle);
            }
            // "as Style" gives null when the resource is missing or is not a Style, leaving the
            // separator with default BoxView settings.
            var separator = new BoxView
            {
                Style = verticalLineStyle as Style
            };
            itemLayout.Children.Add(separator);

            return itemLayout;
        }

        /// <summary>
        /// Returns a new Label on each call. Callers pass 16 for the four text lines and 14 for the
        /// status.
        /// </summary>
        private static Label CreateTemplateLabel(double fontSize)
        {
            return new Label
            {
                FontSize = fontSize,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap
            };
        }
    }
}
