using System.Windows.Input;

using Xamarin.Forms;

namespace MobileTAv4.Helpers
{
    /// <summary>
    /// A page's own top bar: a tappable image on the left, the brand image in the middle and a
    /// tappable image on the right.
    /// </summary>
    public class CtnTopBar : ContentView
    {
        /// <summary>
        /// The default of -1 is bound to the logo's WidthRequest, where -1 means no explicit width,
        /// so the image keeps its own size until this is set.
        /// </summary>
        public static readonly BindableProperty BrandLogoWidthProperty =
            BindableProperty.Create(nameof(BrandLogoWidth), typeof(double), typeof(CtnTopBar), -1d);
        public static readonly BindableProperty LeftCommandImageProperty =
            BindableProperty.Create(nameof(LeftCommandImage), typeof(ImageSource), typeof(CtnTopBar));
        public static readonly BindableProperty LeftCommandProperty =
            BindableProperty.Create(nameof(LeftCommand), typeof(ICommand), typeof(CtnTopBar));
        public static readonly BindableProperty TitleLabelImageProperty =
            BindableProperty.Create(nameof(TitleLabelImage), typeof(ImageSource), typeof(CtnTopBar));
        public static readonly BindableProperty RightCommandImageProperty =
            BindableProperty.Create(nameof(RightCommandImage), typeof(ImageSource), typeof(CtnTopBar));
        public static readonly BindableProperty RightCommandProperty =
            BindableProperty.Create(nameof(RightCommand), typeof(ICommand), typeof(CtnTopBar));

        public double BrandLogoWidth { get => (double)GetValue(BrandLogoWidthProperty); set => SetValue(BrandLogoWidthProperty, value); }
        public ImageSource LeftCommandImage { get => (ImageSource)GetValue(LeftCommandImageProperty); set => SetValue(LeftCommandImageProperty, value); }
        public ICommand LeftCommand { get => (ICommand)GetValue(LeftCommandProperty); set => SetValue(LeftCommandProperty, value); }
        public ImageSource TitleLabelImage { get => (ImageSource)GetValue(TitleLabelImageProperty); set => SetValue(TitleLabelImageProperty, value); }
        public ImageSource RightCommandImage { get => (ImageSource)GetValue(RightCommandImageProperty); set => SetValue(RightCommandImageProperty, value); }
        public ICommand RightCommand { get => (ICommand)GetValue(RightCommandProperty); set => SetValue(RightCommandProperty, value); }

        public CtnTopBar()
        {
            // This is a fixed 40 by 40 square with a transparent background, so only the image
            // shows. The right button matches it.
            var left = new ImageButton { BackgroundColor = Color.Transparent, WidthRequest = 40, HeightRequest = 40, HorizontalOptions = LayoutOptions.Start };
            // These bindings use source: this, so they read the bar's own properties and ignore
            // its BindingContext.
            left.SetBinding(ImageButton.SourceProperty, new Binding(nameof(LeftCommandImage), source: this));
            // With LeftCommand unset the button still shows its image, but a tap runs nothing.
            left.SetBinding(ImageButton.CommandProperty, new Binding(nameof(LeftCommand), source: this));

            // CenterAndExpand lets the logo take the spare width, which keeps the right button at
            // the far end.
            var title = new Image { HorizontalOptions = LayoutOptions.CenterAndExpand, HeightRequest = 40 };
            title.SetBinding(Image.SourceProperty, new Binding(nameof(TitleLabelImage), source: this));
            title.SetBinding(WidthRequestProperty, new Binding(nameof(BrandLogoWidth), source: this));

            var right = new ImageButton { BackgroundColor = Color.Transparent, WidthRequest = 40, HeightRequest = 40, HorizontalOptions = LayoutOptions.End };
            right.SetBinding(ImageButton.SourceProperty, new Binding(nameof(RightCommandImage), source: this));
            right.SetBinding(ImageButton.CommandProperty, new Binding(nameof(RightCommand), source: this));

            // The padding is 8 left and right and 4 top and bottom. With 40-high children the bar
            // is about 48 tall.
            Padding = new Thickness(8, 4);
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { left, title, right }
            };
        }
    }
}
