#pragma warning disable 1591
using System.Collections.Generic;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using MobileTAv4.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views {

    public partial class AssignSettingPage : global::Xamarin.Forms.ContentPage, global::MobileTAv4.Services.IPageManager {

        private sealed partial class hj {
            internal object[] parentValues;

            internal object LoadDataTemplate() {
                var viewCell = new ViewCell();
                var cellLayout = new StackLayout {
                    Padding = new Thickness(0),
                    Margin = new Thickness(0),
                    Spacing = 0,
                    Orientation = StackOrientation.Vertical
                };

                var rowGrid = new Grid {
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                rowGrid.Style = (Style)FindResource("ListViewGrid");
                rowGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var picture = new CachedImage();
                Grid.SetRow(picture, 0);
                Grid.SetColumn(picture, 0);
                picture.SetBinding(CachedImage.SourceProperty, new Binding("EmployeePicture", converter: (IValueConverter)FindResource("imagesourceConvert")));
                picture.Aspect = Aspect.AspectFit;
                picture.VerticalOptions = LayoutOptions.Center;
                picture.WidthRequest = 50d;
                picture.HeightRequest = 50d;
                picture.Transformations.Add(new CircleTransformation());
                rowGrid.Children.Add(picture);

                var detailGrid = new Grid {
                    Padding = new Thickness(15, 0),
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(detailGrid, 0);
                Grid.SetColumn(detailGrid, 1);
                detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var employeeLabel = new Label();
                employeeLabel.Style = (Style)FindResource("ListViewTopLabel");
                Grid.SetRow(employeeLabel, 0);
                Grid.SetColumn(employeeLabel, 0);
                Grid.SetColumnSpan(employeeLabel, 2);
                employeeLabel.HorizontalOptions = LayoutOptions.Start;
                employeeLabel.VerticalOptions = LayoutOptions.Center;
                employeeLabel.HorizontalTextAlignment = TextAlignment.Start;
                employeeLabel.VerticalTextAlignment = TextAlignment.Center;
                employeeLabel.LineBreakMode = LineBreakMode.TailTruncation;
                var employeeText = new FormattedString();
                var idSpan = new Span();
                idSpan.SetBinding(Span.TextProperty, "EmployeeId");
                employeeText.Spans.Add(idSpan);
                employeeText.Spans.Add(new Span { Text = " " });
                var nameSpan = new Span();
                nameSpan.SetBinding(Span.TextProperty, "EmployeeName");
                employeeText.Spans.Add(nameSpan);
                employeeLabel.FormattedText = employeeText;
                detailGrid.Children.Add(employeeLabel);

                var useDefaultLabel = new Label();
                useDefaultLabel.Style = (Style)FindResource("ListViewMidLabel");
                Grid.SetRow(useDefaultLabel, 1);
                Grid.SetColumn(useDefaultLabel, 0);
                useDefaultLabel.VerticalTextAlignment = TextAlignment.Center;
                useDefaultLabel.VerticalOptions = LayoutOptions.Center;
                useDefaultLabel.HorizontalOptions = LayoutOptions.Start;
                useDefaultLabel.HorizontalTextAlignment = TextAlignment.Start;
                var useDefaultText = new FormattedString();
                useDefaultText.Spans.Add(new Span { Text = Translate("UseDefault") });
                useDefaultText.Spans.Add(new Span { Text = " : " });
                useDefaultLabel.FormattedText = useDefaultText;
                detailGrid.Children.Add(useDefaultLabel);

                var defaultSwitch = new Switch();
                Grid.SetRow(defaultSwitch, 1);
                Grid.SetColumn(defaultSwitch, 1);
                defaultSwitch.SetBinding(Switch.IsToggledProperty, new Binding("IsDefault", BindingMode.TwoWay));
                defaultSwitch.HorizontalOptions = LayoutOptions.End;
                defaultSwitch.VerticalOptions = LayoutOptions.Center;
                detailGrid.Children.Add(defaultSwitch);

                var valueLabel = new Label();
                valueLabel.Style = (Style)FindResource("ListViewBottomLabel");
                Grid.SetRow(valueLabel, 2);
                Grid.SetColumn(valueLabel, 0);
                valueLabel.VerticalTextAlignment = TextAlignment.Center;
                valueLabel.VerticalOptions = LayoutOptions.Center;
                valueLabel.HorizontalOptions = LayoutOptions.Start;
                valueLabel.HorizontalTextAlignment = TextAlignment.Start;
                var valueText = new FormattedString();
                valueText.Spans.Add(new Span { Text = Translate("Value") });
                valueText.Spans.Add(new Span { Text = " : " });
                valueLabel.FormattedText = valueText;
                detailGrid.Children.Add(valueLabel);

                var valueGrid = new Grid {
                    Padding = new Thickness(0),
                    Margin = new Thickness(0),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetRow(valueGrid, 2);
                Grid.SetColumn(valueGrid, 1);
                valueGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                valueGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                valueGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var selectionPicker = new Picker();
                Grid.SetRow(selectionPicker, 0);
                Grid.SetColumn(selectionPicker, 0);
                Grid.SetColumnSpan(selectionPicker, 2);
                selectionPicker.SetBinding(VisualElement.IsVisibleProperty, "IsPicker");
                selectionPicker.Title = Translate("Selection");
                selectionPicker.SetBinding(Picker.ItemsSourceProperty, "Selection");
                selectionPicker.ItemDisplayBinding = new Binding("Name");
                selectionPicker.SetBinding(Picker.SelectedItemProperty, new Binding("SelectedItem", BindingMode.TwoWay));
                selectionPicker.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsDefault", converter: (IValueConverter)FindResource("boolInvert")));
                selectionPicker.HorizontalOptions = LayoutOptions.FillAndExpand;
                selectionPicker.VerticalOptions = LayoutOptions.Center;
                valueGrid.Children.Add(selectionPicker);

                var valueEntry = new Entry();
                Grid.SetRow(valueEntry, 0);
                Grid.SetColumn(valueEntry, 0);
                Grid.SetColumnSpan(valueEntry, 2);
                valueEntry.SetBinding(VisualElement.IsVisibleProperty, "IsEntry");
                valueEntry.SetBinding(Entry.TextProperty, new Binding("Value", BindingMode.TwoWay));
                valueEntry.HorizontalOptions = LayoutOptions.FillAndExpand;
                valueEntry.VerticalOptions = LayoutOptions.Center;
                valueEntry.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsDefault", converter: (IValueConverter)FindResource("boolInvert")));
                valueGrid.Children.Add(valueEntry);

                var valueSwitch = new Switch();
                Grid.SetRow(valueSwitch, 0);
                Grid.SetColumn(valueSwitch, 1);
                valueSwitch.SetBinding(VisualElement.IsVisibleProperty, "IsSwitch");
                valueSwitch.SetBinding(Switch.IsToggledProperty, new Binding("BoolValue", BindingMode.TwoWay));
                valueSwitch.HorizontalOptions = LayoutOptions.FillAndExpand;
                valueSwitch.VerticalOptions = LayoutOptions.End;
                valueSwitch.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsDefault", converter: (IValueConverter)FindResource("boolInvert")));
                valueGrid.Children.Add(valueSwitch);

                detailGrid.Children.Add(valueGrid);
                rowGrid.Children.Add(detailGrid);
                cellLayout.Children.Add(rowGrid);

                var separator = new StackLayout();
                separator.Style = (Style)FindResource("gridLine");
                cellLayout.Children.Add(separator);

                viewCell.View = cellLayout;
                return viewCell;
            }

            private object FindResource(string key) {
                if (parentValues != null) {
                    foreach (var parent in parentValues) {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value)) {
                            return value;
                        }
                    }
                }
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue)) {
                    return appValue;
                }
                throw new KeyNotFoundException("StaticResource not found for key " + key);
            }

            private static string Translate(string key) {
                return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
            }
        }
    }
}
#pragma warning restore 1591
