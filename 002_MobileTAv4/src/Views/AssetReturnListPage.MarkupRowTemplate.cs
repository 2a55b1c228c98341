/*
 * Builds the row template for the asset return list in code rather than XAML. Each row is a
 * tappable StackLayout. A tap runs the selection command on the page's binding context and passes
 * the row's item as the parameter. The row holds a padded grid of labels, each pairing a
 * translated caption with a value bound from the ERPAssetReturn item. A status label sits to the
 * right of them, and a BoxView styled by the page's "verticalLine" resource separates consecutive
 * rows. The status label spans all three grid rows.
 */
using MobileTAv4.Models;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Services;
using MobileTAv4.Resources;
using MobileTAv4.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Markup;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetReturnListPage : ContentPage
    {
        /// <summary>
        /// The property is expression-bodied, so every read builds a new DataTemplate. The list
        /// then calls the lambda once for each cell it realizes, and all bindings inside resolve
        /// against that cell's item.
        /// </summary>
        public object ListItemTemplate => new DataTemplate(() =>
        {
            // The command binding uses source: this, so its path is resolved against the page, not
            // the row item. "BindingContext.AssetReturnSelectedCommand" therefore reaches the
            // command on the page's binding context. The parameter binding "." has no source, so
            // it yields the row's own binding context, the item being displayed.
            return new StackLayout
            {
                Padding = new Thickness(0, 0),
                Spacing = 0,

                GestureRecognizers = {
                   new TapGestureRecognizer ()
                       .Bind(TapGestureRecognizer.CommandProperty, "BindingContext.AssetReturnSelectedCommand", source: this)
                       .Bind(TapGestureRecognizer.CommandParameterProperty, ".")
               },

                Children =
                {
                    new Grid
                    {
                        // With "*,Auto", column 1 takes only the width the status text needs and
                        // column 0 takes the rest. For example, a 360-unit row loses 30 to the
                        // horizontal padding of 15 on each side. If the status needs 80, the
                        // captioned labels get 250. All three rows are Auto, so each grows to fit
                        // its wrapped text.
                        Padding = new Thickness(15, 5),


                        ColumnDefinitions = new ColumnDefinitionCollection("*,Auto"),
                        RowDefinitions = new RowDefinitionCollection("Auto,Auto,Auto"),

                        Children =
                        {

                            new Label
                            {
                                 // Each captioned label builds FormattedText from three spans: the
                                 // caption from TranslateExtension.Get, a literal space, and the
                                 // bound value. The caption span sets no attributes of its own, so
                                 // it takes the label's bold. The value span sets
                                 // FontAttributes.None, so the value shows in normal weight.
                                 // WordWrap lets long values wrap onto new lines instead of being
                                 // cut off, which makes the Auto row taller.
                                 FontSize = 16,
                                 FontAttributes = FontAttributes.Bold,
                                 HorizontalOptions = LayoutOptions.Start,
                                 VerticalOptions = LayoutOptions.Center,
                                 HorizontalTextAlignment=TextAlignment.Start,
                                 VerticalTextAlignment=TextAlignment.Center,
                                 LineBreakMode=LineBreakMode.WordWrap,
                                 FormattedText=new FormattedString
                                 {
                                     Spans = {
                                     new Span { Text = TranslateExtension.Get("DocumentCode")},
                                     new Span { Text = " "},
                                     new Span {FontAttributes=FontAttributes.None}
                                            .Bind(Span.TextProperty,nameof(ERPAssetReturn.DocumentCode))
                                     }
                                 }
                               }.Row(0).Column(0),

                                new Label
                               {
                                    FontSize = 16,
                                    HorizontalOptions = LayoutOptions.Start,
                                    VerticalOptions = LayoutOptions.Center,
                                    HorizontalTextAlignment=TextAlignment.Start,
                                    VerticalTextAlignment=TextAlignment.Center,
                                    LineBreakMode=LineBreakMode.WordWrap,
                                    FormattedText=new FormattedString
                                    {
                                        Spans = {
                                        new Span { Text = TranslateExtension.Get("DocumentDate") },
                                        new Span { Text = " "},
                                        new Span {FontAttributes=FontAttributes.None}
                                            .Bind(Span.TextProperty,nameof(ERPAssetReturn.DocumentDateDisplay))
                                        }
                                    }
                                }.Row(1).Column(0),


                             new Label
                               {
                                    FontSize = 16,
                                    HorizontalOptions = LayoutOptions.Start,
                                    VerticalOptions = LayoutOptions.Center,
                                    HorizontalTextAlignment=TextAlignment.Start,
                                    VerticalTextAlignment=TextAlignment.Center,
                                    LineBreakMode=LineBreakMode.WordWrap,
                                    FormattedText=new FormattedString
                                    {
                                        Spans = {
                                        new Span { Text = TranslateExtension.Get("DocumentDate") },
                                        new Span { Text = " "},
                                        new Span {FontAttributes=FontAttributes.None}
                                            .Bind(Span.TextProperty,nameof(ERPAssetReturn.DocumentDateDisplay))
                                        }
                                    }
                                }.Row(1).Column(0),


                            new Label
                               {
                                    FontSize = 16,
                                    HorizontalOptions = LayoutOptions.Start,
                                    VerticalOptions = LayoutOptions.Center,
                                    HorizontalTextAlignment=TextAlignment.Start,
                                    VerticalTextAlignment=TextAlignment.Center,
                                    LineBreakMode=LineBreakMode.WordWrap,
                                    FormattedText=new FormattedString
                                    {
                                        Spans = {
                                        new Span { Text = TranslateExtension.Get("MinozoOrg") },
                                        new Span { Text = " "},
                                        new Span {FontAttributes=FontAttributes.None}
                                            .Bind(Span.TextProperty,nameof(ERPAssetReturn.SendOrganizationAbb))
                                        }
                                    }
                                }.Row(2).Column(0),


                           //Status
                           new Label
                           {
                                FontSize = 14,
                                TextColor= Color.Black,
                                HorizontalOptions = LayoutOptions.Start,
                                VerticalOptions = LayoutOptions.Center,
                                HorizontalTextAlignment = TextAlignment.Start,
                                VerticalTextAlignment = TextAlignment.Center,
                                LineBreakMode=LineBreakMode.WordWrap,
                           }.Row(0).Column(1).RowSpan(3).Bind(Label.TextProperty,nameof(ERPAssetReturn.DisplayStatus)),


                        }
                    },
                    new BoxView {Style=(Style)this.Resources["verticalLine"]},
                }
            };
        });
    }
}
