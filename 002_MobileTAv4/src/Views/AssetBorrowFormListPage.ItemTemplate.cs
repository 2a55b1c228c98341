/*
 * Builds the visual template for each row of the asset borrow form list: a tappable stack holding
 * a two-column grid followed by a separator. The left column stacks four labels bound to the row
 * item's code, transfer date, source officer name and transfer type, and the right column shows
 * the status beside all of them. Tapping a row passes that row's data item to a command taken from
 * the page's binding context, so the page's view model must expose AssetBorrowFormSelectedCommand
 * for taps to do anything.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MobileTAv4.Resources;

namespace MobileTAv4.Views
{
	public partial class AssetBorrowFormListPage : ContentPage
	{
	    /// <summary>
	    /// The factory lambda runs once for each row the list creates, so every row gets its own
	    /// recognizer, grid and labels, and only the page reference is shared between rows.
	    /// </summary>
	    DataTemplate LoadDataTemplate()
        {
            return new DataTemplate(() =>
            {
                var contentPage = this;
                var tapGestureRecognizer = new TapGestureRecognizer();
                // Inside a row the binding context is the list item, not the view model, so the
                // command is bound with the page as its source and the path goes through the
                // page's BindingContext to reach the view model.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.AssetBorrowFormSelectedCommand", source: contentPage));
                // The "." path binds the parameter to the whole row item, so the command receives
                // the tapped form object itself rather than one of its properties.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

                StackLayout stackLayout = new StackLayout { Padding = new Thickness(0), Spacing = 0 };
                // The recognizer sits on the outer stack, so a tap anywhere on the grid or the
                // separator below it selects the row.
                stackLayout.GestureRecognizers.Add(tapGestureRecognizer);
                // The star column takes all width left over after the auto column has sized itself
                // to the status text. The four auto rows match the four detail labels placed in
                // rows 0 to 3.
                Grid containerDetailsGrid = new Grid()
                {
                    Padding = new Thickness(15, 5),
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    },
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    }
                };

                Label borrowCodeLabel = new Label()
                {
                    FontSize = 16,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap
                };
                borrowCodeLabel.SetValue(Grid.RowProperty, 0);
                borrowCodeLabel.SetValue(Grid.ColumnProperty, 0);
                // The label text joins a translated fixed prefix, a space and a span bound to the
                // item, and only the last span changes with the data; a Code of "BF001" shows as
                // the translated prefix, a space, then "BF001".
                var borrowCode = new FormattedString();
                borrowCode.Spans.Add(new Span { Text = Translate("Borrow_Code") });
                borrowCode.Spans.Add(new Span { Text = " " });
                var codeSpan = new Span();
                codeSpan.SetBinding(Span.TextProperty, new Binding("Code"));
                borrowCode.Spans.Add(codeSpan);
                borrowCodeLabel.FormattedText = borrowCode;
                containerDetailsGrid.Children.Add(borrowCodeLabel);

                Label borrowTransferDateLabel = new Label()
                {
                    FontSize = 16,
                    FontAttributes = FontAttributes.None,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap
                };
                borrowTransferDateLabel.SetValue(Grid.RowProperty, 1);
                borrowTransferDateLabel.SetValue(Grid.ColumnProperty, 0);
                var transferDate = new FormattedString();
                transferDate.Spans.Add(new Span { Text = Translate("Borrow_TransferDate") });
                transferDate.Spans.Add(new Span { Text = " " });
                var transferDateSpan = new Span();
                transferDateSpan.SetBinding(Span.TextProperty, new Binding("DisplayTransferDate"));
                transferDate.Spans.Add(transferDateSpan);
                borrowTransferDateLabel.FormattedText = transferDate;
                containerDetailsGrid.Children.Add(borrowTransferDateLabel);

                Label sourceOfficerLabel = new Label()
                {
                    FontSize = 16,
                    FontAttributes = FontAttributes.None,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap
                };
                sourceOfficerLabel.SetValue(Grid.RowProperty, 2);
                sourceOfficerLabel.SetValue(Grid.ColumnProperty, 0);
                // Unlike the code and date rows, the officer and type rows have no translated
                // prefix and show only the bound value.
                var sourceOfficer = new FormattedString();
                var sourceOfficerSpan = new Span();
                sourceOfficerSpan.SetBinding(Span.TextProperty, new Binding("SourceOfficerFullName"));
                sourceOfficer.Spans.Add(sourceOfficerSpan);
                sourceOfficerLabel.FormattedText = sourceOfficer;
                containerDetailsGrid.Children.Add(sourceOfficerLabel);

                Label transferTypeLabel = new Label()
                {
                    FontSize = 16,
                    FontAttributes = FontAttributes.None,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap
                };
                transferTypeLabel.SetValue(Grid.RowProperty, 3);
                transferTypeLabel.SetValue(Grid.ColumnProperty, 0);
                var transferType = new FormattedString();
                var transferTypeSpan = new Span();
                transferTypeSpan.SetBinding(Span.TextProperty, new Binding("DisplayTransferType"));
                transferType.Spans.Add(transferTypeSpan);
                transferTypeLabel.FormattedText = transferType;
                containerDetailsGrid.Children.Add(transferTypeLabel);

                Label borrowStatusLabel = new Label()
                {
                    FontSize = 14,
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap
                };
                borrowStatusLabel.SetValue(Grid.RowProperty, 0);
                // Spanning all four rows with centered vertical options places the status in the
                // middle of the detail block's height, however many lines the wrapped labels take.
                borrowStatusLabel.SetValue(Grid.RowSpanProperty, 4);
                borrowStatusLabel.SetValue(Grid.ColumnProperty, 1);
                borrowStatusLabel.SetBinding(Label.TextProperty, new Binding("DisplayStatus"));
                containerDetailsGrid.Children.Add(borrowStatusLabel);

                stackLayout.Children.Add(containerDetailsGrid);

                // The style is read from the application-wide resources when each row is built, so
                // a resource with the key "verticalLine" must exist there and Application.Current
                // must be set before the list shows any row.
                BoxView verticalLine = new BoxView { Style = (Style)Application.Current.Resources["verticalLine"] };
                stackLayout.Children.Add(verticalLine);
                // The stack is the root view of the row, holding the details grid first and the
                // separator below it.
                return stackLayout;
            });
        }
	}
}
