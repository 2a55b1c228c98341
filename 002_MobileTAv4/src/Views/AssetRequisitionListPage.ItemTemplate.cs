/*
 * Builds, in code, the view for one row of the asset requisition list. The row is a stack holding
 * a two-column grid of labels and a separator line. A tap gesture on the stack sends the row's
 * item to a command on the page's binding context. The `root` and `parentValues` fields are shared
 * with the lookup helpers and must be set before `LoadDataTemplate` runs. Those helpers use them
 * to find the page and the resources by walking outward from the row.
 */
using System.Linq;
using MobileTAv4.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class AssetRequisitionListPage : ContentPage
    {
        private sealed partial class ff
        {
            /// <summary>
            /// Fallback source for the tap command when no parent name scope knows "contentPage".
            /// </summary>
            internal AssetRequisitionListPage root;
            /// <summary>
            /// Ancestors of the row, searched in array order for name scopes and resources. A null
            /// array makes the `OfType` calls throw.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Each call creates a new control tree, so no views are shared between rows.
            /// </summary>
            internal object LoadDataTemplate()
            {
                StackLayout itemLayout = new StackLayout() { Spacing = 0.0, Padding = new Thickness(0.0) };

                // Row templates have no name scope of their own, so the page is found by walking
                // the parent values for the first name scope that knows "contentPage"; if none
                // does, the page itself (root) is the source.
                object contentPage = parentValues
                    .OfType<BindableObject>()
                    .Select(parent => NameScope.GetNameScope(parent)?.FindByName("contentPage"))
                    .FirstOrDefault(found => found != null) ?? root;

                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                // The path goes through the page's `BindingContext`, so the command comes from the
                // page's view model and not from the row item. If that path does not resolve, the
                // tap has no command to run.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.AssetRequisitionSelectedCommand", source: contentPage));
                // The "." path passes the row's own item to the command as its parameter.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                itemLayout.GestureRecognizers.Add(tapGestureRecognizer);

                // Column 0 (star) takes the remaining width for the text, and column 1 (auto)
                // sizes to the status text. Both rows size to their content.
                Grid grid = new Grid() { Padding = new Thickness(15.0, 5.0) };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                Label documentLabel = new Label()
                {
                    FontSize = 16.0,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap
                };
                Grid.SetRow(documentLabel, 0);
                Grid.SetColumn(documentLabel, 0);
                FormattedString documentText = new FormattedString();
                // The translated text is copied in as a plain string when the row is built. Only
                // the code span after it is bound to the item.
                documentText.Spans.Add(new Span() { Text = Translate("DocumentCode") });
                documentText.Spans.Add(new Span() { Text = " " });
                Span documentCodeSpan = new Span();
                documentCodeSpan.SetBinding(Span.TextProperty, new Binding("DocumentCode"));
                documentText.Spans.Add(documentCodeSpan);
                documentLabel.FormattedText = documentText;
                grid.Children.Add(documentLabel);

                Label detailLabel = new Label()
                {
                    FontSize = 16.0,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap
                };
                Grid.SetRow(detailLabel, 1);
                Grid.SetColumn(detailLabel, 0);
                FormattedString detailText = new FormattedString();
                Span documentDateSpan = new Span();
                // The line reads as date, space, translated "MinozoOrg" text, space, then the
                // organization value.
                documentDateSpan.SetBinding(Span.TextProperty, new Binding("DisplayDocumentDate"));
                detailText.Spans.Add(documentDateSpan);
                detailText.Spans.Add(new Span() { Text = " " });
                detailText.Spans.Add(new Span() { Text = Translate("MinozoOrg") });
                detailText.Spans.Add(new Span() { Text = " " });
                Span organizationSpan = new Span();
                organizationSpan.SetBinding(Span.TextProperty, new Binding("ReceiveOrganizationAbb"));
                detailText.Spans.Add(organizationSpan);
                detailLabel.FormattedText = detailText;
                grid.Children.Add(detailLabel);

                Label statusLabel = new Label()
                {
                    FontSize = 14.0,
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap
                };
                statusLabel.SetBinding(Label.TextProperty, new Binding("DisplayStatus"));
                Grid.SetRow(statusLabel, 0);
                // Spanning both rows puts the status in the right column, centred against the two
                // text lines.
                Grid.SetRowSpan(statusLabel, 2);
                Grid.SetColumn(statusLabel, 1);
                grid.Children.Add(statusLabel);

                itemLayout.Children.Add(grid);

                BoxView separator = new BoxView();
                // The cast yields null when no source has the key, and the separator then has no
                // style.
                separator.Style = (Style)FindStaticResource("verticalLine", separator, itemLayout);
                itemLayout.Children.Add(separator);
                return itemLayout;
            }

            private static string Translate(string key)
            {
                // The key goes through `TranslateExtension` with a null service provider, and the
                // result is cast to string.
                return (string)((IMarkupExtension)new TranslateExtension() { Text = key }).ProvideValue(null);
            }

            private object FindStaticResource(string key, params VisualElement[] nearest)
            {
                // The first match wins. Search order is the passed elements, then each parent in
                // array order, then the application resources.
                foreach (VisualElement element in nearest.Concat(parentValues.OfType<VisualElement>()))
                {
                    if (element.Resources.TryGetValue(key, out object value))
                        return value;
                }
                object applicationValue = null;
                // When `Application.Current` is null the lookup is skipped, so null is returned.
                Application.Current?.Resources.TryGetValue(key, out applicationValue);
                return applicationValue;
            }
        }
    }
}
