/*
 * Builds, in code, the view shown for one entry of the asset maintenance form list: a tappable
 * stack holding a grid of labels bound to the entry's properties, followed by a separator line
 * styled from resources. Tapping the stack runs a command taken from the page's own BindingContext
 * and passes the entry as its parameter. The WithBinding helper lets bindings be attached inside
 * object and collection initializers. FindStyle resolves the separator style from page resources,
 * falling back to application resources.
 */
using System;
using MobileTAv4.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class AssetMaintenanceFormListPage : ContentPage
    {
        
        /// <summary>
        /// Each call builds a new, independent view tree. Every binding without an explicit source
        /// resolves against whatever BindingContext that tree receives, normally the list entry.
        /// </summary>
        private object LoadDataTemplate()
        {
            // The command binding uses source: this, so its path goes through the page's
            // BindingContext rather than the entry's. Binding(".") passes the entry itself as the
            // parameter. The inner WithBinding sets Command and the outer one sets
            // CommandParameter on the same recognizer.
            StackLayout contentPage = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                GestureRecognizers =
                {
                    WithBinding(WithBinding(new TapGestureRecognizer(),
                                            TapGestureRecognizer.CommandProperty,
                                            new Binding("BindingContext.AssetMaintenanceFormSelectedCommand", source: this)),
                                TapGestureRecognizer.CommandParameterProperty,
                                new Binding("."))
                },
                Children =
                {
                    // Request Information
                    new Grid
                    {
                        // Column 0 takes the remaining width for the three caption rows, and the
                        // Auto column 1 is sized to the status label. That label is added with
                        // left 1, right 2, top 0 and bottom 4. This places it in column 1 alone,
                        // starting at row 0 with a row span of 4, so it sits beside the text rows
                        // instead of in one of them.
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
                            new RowDefinition { Height = GridLength.Auto }
                        },
                        Children = {

                            // Code
                            {
                                new Label
                                {
                                    // Each caption label joins three spans: a translated caption,
                                    // a space and a bound value. Only the third span follows the
                                    // entry. For example, a Code of "A12" shows after the
                                    // translated caption and one space. The bold font marks this
                                    // first row as the heading, and the pair 0, 0 places it at
                                    // column 0, row 0.
                                    FontSize = 16,
                                    FontAttributes = FontAttributes.Bold,
                                    HorizontalOptions = LayoutOptions.Start,
                                    VerticalOptions = LayoutOptions.Center,
                                    HorizontalTextAlignment = TextAlignment.Start,
                                    VerticalTextAlignment = TextAlignment.Center,
                                    LineBreakMode = LineBreakMode.WordWrap,
                                    FormattedText = new FormattedString { Spans = { new Span { Text = Translate("Maintenance_Code") },
                                                                                    new Span { Text = " " },
                                                                                    WithBinding(new Span(), Span.TextProperty, new Binding("Code")) } }
                                },
                                0, 0
                            },

                            //RequestDate
                            {
                                new Label
                                {
                                    // This binds DisplayRequestDate, an already formatted value,
                                    // so no converter or string format is applied here. It is
                                    // placed at column 0, row 1.
                                    FontSize = 16,
                                    HorizontalOptions = LayoutOptions.Start,
                                    VerticalOptions = LayoutOptions.Center,
                                    HorizontalTextAlignment = TextAlignment.Start,
                                    VerticalTextAlignment = TextAlignment.Center,
                                    LineBreakMode = LineBreakMode.WordWrap,
                                    FormattedText = new FormattedString { Spans = { new Span { Text = Translate("Maintenance_RequestDate") },
                                                                                new Span { Text = " " },
                                                                                WithBinding(new Span(), Span.TextProperty, new Binding("DisplayRequestDate")) } }
                                },
                                0, 1
                            },

                            //Organization
                            {
                                new Label
                                {
                                    // The caption key "MinozoOrg" is passed to Translate as it
                                    // stands. The value comes from RequestOrganizationAbb, and the
                                    // label is placed at column 0, row 2.
                                    FontSize = 16,
                                    HorizontalOptions = LayoutOptions.Start,
                                    VerticalOptions = LayoutOptions.Center,
                                    HorizontalTextAlignment = TextAlignment.Start,
                                    VerticalTextAlignment = TextAlignment.Center,
                                    LineBreakMode = LineBreakMode.WordWrap,
                                    FormattedText = new FormattedString { Spans = { new Span { Text = Translate("MinozoOrg") },
                                                                                    new Span { Text = " " },
                                                                                    WithBinding(new Span(), Span.TextProperty, new Binding("RequestOrganizationAbb")) } }
                                },
                                0, 2
                            },

                            {
                                WithBinding(new Label
                                {
                                    TextColor = Color.Black,
                                    FontSize = 14,
                                    HorizontalOptions = LayoutOptions.Start,
                                    VerticalOptions = LayoutOptions.Center,
                                    HorizontalTextAlignment = TextAlignment.Start,
                                    VerticalTextAlignment = TextAlignment.Center,
                                    LineBreakMode = LineBreakMode.WordWrap
                                }, Label.TextProperty, new Binding("DisplayStatus")),
                                1, 2, 0, 4
                            }
                        }
                    },
                    new BoxView { Style = FindStyle("verticalLine") }
                }
            };

            return contentPage;
        }

        /// <summary>
        /// SetBinding returns void, so it cannot appear inside an initializer. This wrapper returns
        /// the same target with its static type T kept, so calls can be nested and added directly
        /// to Children or Spans.
        /// </summary>
        private static T WithBinding<T>(T target, BindableProperty property, BindingBase binding) where T : BindableObject
        {
            target.SetBinding(property, binding);
            return target;
        }

        /// <summary>
        /// The page's own dictionary is checked first. If the key is missing there, the
        /// Application.Current.Resources indexer is used, and it throws when that dictionary lacks
        /// the key too. The cast throws if the value found is not a Style.
        /// </summary>
        private Style FindStyle(string key)
        {
            return (Style)(Resources.TryGetValue(key, out object value) ? value : Application.Current.Resources[key]);
        }
    }
}
