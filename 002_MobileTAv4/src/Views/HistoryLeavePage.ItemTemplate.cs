/*
 * Builds, in code, the view for each row of a list: every call produces a ViewCell whose controls
 * bind to properties of the row's data item, such as ActorImage, ActionName, ActorName,
 * ActionDateTitle, ActionDate, HasActionRemark and ActionRemark. LoadDataTemplate assembles the
 * layout. It fetches converters and styles through ResolveResource, which searches the
 * parentValues elements first and then the application resources. It gets the fixed remark heading
 * through Translate. parentValues should be set before LoadDataTemplate runs, or only
 * application-level resources are found.
 */
namespace MobileTAv4.Views {
    using System;
    using FFImageLoading.Forms;
    using FFImageLoading.Transformations;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class HistoryLeavePage : global::Xamarin.Forms.ContentPage, global::MobileTAv4.Services.IPageManager {

        private sealed partial class lv {
            /// <summary>
            /// Elements searched in array order by ResolveResource; the first one whose Resources
            /// contains the key supplies the value, and null means only application resources are
            /// consulted.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Creates a new ViewCell and control tree on every call, so rows never share controls;
            /// the bindings name no Source, so they resolve against the cell's BindingContext,
            /// which is the row's item.
            /// </summary>
            internal object LoadDataTemplate() {
                var cell = new ViewCell();

                // Stacks the content grid above a full-width bottom separator, with no spacing or
                // padding, so rows sit flush against each other.
                var rootLayout = new StackLayout {
                    Orientation = StackOrientation.Vertical,
                    Padding = new Thickness(0.0),
                    Margin = new Thickness(0.0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 0.0
                };

                // Row 0 holds the image and the details, row 1 a thin separator and row 2 the
                // remark; column 0 sizes to the 50-unit image and column 1 takes the remaining
                // width.
                var contentGrid = new Grid {
                    Padding = new Thickness(10, 5),
                    Margin = new Thickness(0.0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    RowSpacing = 0.0
                };
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var actorImage = new CachedImage {
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    WidthRequest = 50.0,
                    HeightRequest = 50.0
                };
                Grid.SetRow(actorImage, 0);
                Grid.SetColumn(actorImage, 0);
                // If "imagesourceConvert" is found nowhere, ResolveResource returns null and the
                // binding has no converter, so the raw ActorImage value goes straight to Source.
                actorImage.SetBinding(CachedImage.SourceProperty,
                    new Binding("ActorImage", converter: (IValueConverter)ResolveResource("imagesourceConvert")));
                // Crops the cached image into a circle before it is shown.
                actorImage.Transformations.Add(new CircleTransformation());
                contentGrid.Children.Add(actorImage);

                // Rows 0 and 2 are fixed at 50 units for the action and date lines, and the Auto
                // row 1 between them holds a separator.
                var detailGrid = new Grid {
                    Padding = new Thickness(10, 5),
                    VerticalOptions = LayoutOptions.Center,
                    RowSpacing = 0.0
                };
                Grid.SetRow(detailGrid, 0);
                Grid.SetColumn(detailGrid, 1);
                detailGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
                detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                detailGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
                detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                // A bound span followed by a literal span, so an ActionName of "Approve" renders
                // as "Approve : " in bold.
                var actionNameSpan = new Span();
                actionNameSpan.SetBinding(Span.TextProperty, new Binding("ActionName"));
                var actionNameText = new FormattedString();
                actionNameText.Spans.Add(actionNameSpan);
                actionNameText.Spans.Add(new Span { Text = " : " });
                var actionNameLabel = new Label {
                    TextColor = Color.Black,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FormattedText = actionNameText
                };
                Grid.SetColumn(actionNameLabel, 0);
                Grid.SetRow(actionNameLabel, 0);
                detailGrid.Children.Add(actionNameLabel);

                // Sits in the star column with end alignment, so the actor name lines up on the
                // right edge opposite its bold caption.
                var actorNameLabel = new Label {
                    TextColor = Color.Gray,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetColumn(actorNameLabel, 1);
                Grid.SetRow(actorNameLabel, 0);
                actorNameLabel.SetBinding(Label.TextProperty, new Binding("ActorName"));
                detailGrid.Children.Add(actorNameLabel);

                // The Style cast accepts null, so a missing "gridLineLighter" key leaves a default
                // StackLayout here instead of throwing.
                var detailLine = new StackLayout {
                    Style = (Style)ResolveResource("gridLineLighter")
                };
                Grid.SetRow(detailLine, 1);
                Grid.SetColumn(detailLine, 0);
                Grid.SetColumnSpan(detailLine, 2);
                detailGrid.Children.Add(detailLine);

                // Same caption pattern as the action name: the bound title plus " : ", placed in
                // row 2 under the separator.
                var actionDateTitleSpan = new Span();
                actionDateTitleSpan.SetBinding(Span.TextProperty, new Binding("ActionDateTitle"));
                var actionDateTitleText = new FormattedString();
                actionDateTitleText.Spans.Add(actionDateTitleSpan);
                actionDateTitleText.Spans.Add(new Span { Text = " : " });
                var actionDateTitleLabel = new Label {
                    TextColor = Color.Black,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FormattedText = actionDateTitleText
                };
                Grid.SetColumn(actionDateTitleLabel, 0);
                Grid.SetRow(actionDateTitleLabel, 2);
                detailGrid.Children.Add(actionDateTitleLabel);

                var actionDateLabel = new Label {
                    TextColor = Color.Gray,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetColumn(actionDateLabel, 1);
                Grid.SetRow(actionDateLabel, 2);
                actionDateLabel.SetBinding(Label.TextProperty, new Binding("ActionDate"));
                detailGrid.Children.Add(actionDateLabel);

                // Each control's row and column come from Grid.SetRow and Grid.SetColumn, not from
                // the order it is added, so the adds could be reordered without moving anything.
                contentGrid.Children.Add(detailGrid);

                // This separator and remarkGrid both bind IsVisible to HasActionRemark, so an item
                // without a remark shows neither of them.
                var remarkLine = new StackLayout {
                    Style = (Style)ResolveResource("gridLineLighter")
                };
                Grid.SetRow(remarkLine, 1);
                Grid.SetColumn(remarkLine, 0);
                Grid.SetColumnSpan(remarkLine, 2);
                remarkLine.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasActionRemark"));
                contentGrid.Children.Add(remarkLine);

                var remarkGrid = new Grid {
                    Padding = new Thickness(10, 5)
                };
                Grid.SetRow(remarkGrid, 2);
                Grid.SetColumn(remarkGrid, 0);
                Grid.SetColumnSpan(remarkGrid, 2);
                remarkGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasActionRemark"));
                remarkGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                remarkGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                remarkGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                // Label gives FormattedText precedence over Text, so the visible heading is the
                // translated word plus " : " from the spans built just below.
                var remarkTitleLabel = new Label {
                    Text = Translate("Remark"),
                    TextColor = Color.Black,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start,
                    VerticalTextAlignment = TextAlignment.Start
                };
                Grid.SetColumn(remarkTitleLabel, 0);
                Grid.SetRow(remarkTitleLabel, 0);
                var remarkTitleText = new FormattedString();
                remarkTitleText.Spans.Add(new Span { Text = Translate("Remark") });
                remarkTitleText.Spans.Add(new Span { Text = " : " });
                remarkTitleLabel.FormattedText = remarkTitleText;
                remarkGrid.Children.Add(remarkTitleLabel);

                // WordWrap lets a long remark run onto several lines within the single star column
                // instead of being cut off.
                var remarkLabel = new Label {
                    TextColor = Color.Gray,
                    HorizontalTextAlignment = TextAlignment.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.WordWrap
                };
                Grid.SetColumn(remarkLabel, 0);
                Grid.SetRow(remarkLabel, 1);
                remarkLabel.SetBinding(Label.TextProperty, new Binding("ActionRemark"));
                remarkGrid.Children.Add(remarkLabel);

                contentGrid.Children.Add(remarkGrid);
                rootLayout.Children.Add(contentGrid);

                // Uses "gridLine" rather than the lighter style of the inner separators, marking
                // the boundary between rows.
                var bottomLine = new StackLayout {
                    Style = (Style)ResolveResource("gridLine")
                };
                rootLayout.Children.Add(bottomLine);

                cell.View = rootLayout;
                return cell;
            }

            /// <summary>
            /// Resolves the text at build time by calling TranslateExtension.ProvideValue with a
            /// null service provider; the cast means a non-string result would throw
            /// InvalidCastException, and the text does not change for the life of the cell.
            /// </summary>
            private static string Translate(string text) {
                var extension = new global::MobileTAv4.Resources.TranslateExtension { Text = text };
                return (string)((IMarkupExtension)extension).ProvideValue(null);
            }

            /// <summary>
            /// Returns the first match from parentValues, skipping entries that are not
            /// VisualElements or have no Resources, then falls back to the application resources.
            /// </summary>
            private object ResolveResource(string key) {
                if (parentValues != null) {
                    foreach (var parent in parentValues) {
                        if (parent is VisualElement element && element.Resources != null
                            && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }
                // Application.Current or its Resources may be null, for example before the
                // application is set up, so both are checked before the lookup.
                if (Application.Current != null && Application.Current.Resources != null
                    && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                    return applicationValue;
                // Callers cast this result directly, so a missing key becomes a null Style or a
                // null converter rather than an exception.
                return null;
            }
        }
    }
}
