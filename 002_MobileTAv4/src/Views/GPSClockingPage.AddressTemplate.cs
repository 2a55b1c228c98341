/*
 * Builds the row template for the address list. Each row is a vertical stack whose background
 * binds to the item's BackColor. It holds a marker-and-title row shown only for preset items, then
 * the wrapped address text, then a separator line. The separator takes the "gridLine" style from
 * the page's resources, or from the application's if the page lacks it.
 */
using CarouselView.FormsPlugin.Abstractions;
using CloudTAAPIv4;
using MobileTAv4.Helpers;
using MobileTAv4.Services;
using Newtonsoft.Json;
using PanCardView;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System.ComponentModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;
using XLabs.Ioc;
using Color = Xamarin.Forms.Color;
using Command = Xamarin.Forms.Command;
using Point = Xamarin.Forms.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = Xamarin.Forms.Size;
using TextAlignment = Xamarin.Forms.TextAlignment;

namespace MobileTAv4.Views
{
    public partial class GPSClockingPage : ContentPage, INotifyPropertyChanged, IPageManager, IPageLifecycle
    {
        /// <summary>
        /// Both lock objects are static, so every GPSClockingPage instance shares them rather than
        /// having one per page.
        /// </summary>
        private static readonly object _lockPositionChange = new object();
        private static readonly object lockGetAddress = new object();

        private DataTemplate CreateAddressItemTemplate()
        {
            // The factory runs once for each realized cell, so every row gets its own view tree,
            // and its bindings resolve against that row's item.
            return new DataTemplate(() =>
            {
                var content = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    Margin = new Thickness(0)
                };
                content.SetBinding(VisualElement.BackgroundColorProperty, "BackColor");

                var titleLayout = new StackLayout
                {
                    Padding = new Thickness(10, 5),
                    BackgroundColor = Color.Transparent,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 5
                };
                // Items whose IsPreset is false hide the whole title row, leaving only the address
                // text and the separator.
                titleLayout.SetBinding(VisualElement.IsVisibleProperty, "IsPreset");

                var markerIcon = new IconImage();
                markerIcon.SetValue(IconImage.IconProperty, "fas-map-marker-alt");
                markerIcon.SetValue(IconImage.IconSizeProperty, 14d);
                markerIcon.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                markerIcon.SetValue(IconImage.IconColorProperty, Color.DimGray);
                titleLayout.Children.Add(markerIcon);

                var titleLabel = new Label
                {
                    FontSize = 14,
                    VerticalOptions = LayoutOptions.Center,
                    LineBreakMode = LineBreakMode.WordWrap,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.DimGray
                };
                // Binding paths match property names case-sensitively, so the item must expose
                // lowercase "title" and "address"; otherwise the labels stay empty.
                titleLabel.SetBinding(Label.TextProperty, "title");
                titleLayout.Children.Add(titleLabel);
                content.Children.Add(titleLayout);

                var addressLabel = new Label
                {
                    FontSize = 14,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    LineBreakMode = LineBreakMode.WordWrap,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Margin = new Thickness(10, 5)
                };
                addressLabel.SetBinding(Label.TextProperty, "address");
                content.Children.Add(addressLabel);

                var gridLine = new StackLayout();
                object gridLineStyle;
                // The page dictionary is tried first, so a page-level "gridLine" overrides the
                // application-wide one.
                if (!Resources.TryGetValue("gridLine", out gridLineStyle))
                {
                    // This resets the value left by the failed lookup. If the application lookup
                    // also fails or Resources is null, it stays null.
                    gridLineStyle = null;
                    Application.Current?.Resources?.TryGetValue("gridLine", out gridLineStyle);
                }
                // If no style is found, or the value found is not a Style, this assigns null and
                // the separator keeps its default look.
                gridLine.Style = gridLineStyle as Style;
                content.Children.Add(gridLine);

                return new ViewCell { View = content };
            });
        }
    }
}
