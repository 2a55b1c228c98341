using Xamarin.Forms;

namespace MobileTAv4.Overlay
{
    /// <summary>
    /// The shape of the clear window the overlay leaves in its middle.
    /// </summary>
    public enum OverlayShape
    {
        Rectangle,
        Oval
    }

    /// <summary>
    /// A tinted layer over the camera preview with a clear window of the given shape in its
    /// middle; the platform renderer draws it.
    /// </summary>
    public class OverlayView : View
    {
        /// <summary>
        /// With nothing set, a view gets opacity 0.5, a black tint, an oval window and the overlay
        /// shown.
        /// </summary>
        public static readonly BindableProperty OverlayOpacityProperty =
            BindableProperty.Create(nameof(OverlayOpacity), typeof(float), typeof(OverlayView), 0.5f);

        public static readonly BindableProperty OverlayBackgroundColorProperty =
            BindableProperty.Create(nameof(OverlayBackgroundColor), typeof(Color), typeof(OverlayView), Color.Black);

        public static readonly BindableProperty ShapeProperty =
            BindableProperty.Create(nameof(Shape), typeof(OverlayShape), typeof(OverlayView), OverlayShape.Oval);

        public static readonly BindableProperty ShowOverlayProperty =
            BindableProperty.Create(nameof(ShowOverlay), typeof(bool), typeof(OverlayView), true);

        /// <summary>
        /// Any float is stored as given; nothing here limits it to a range.
        /// </summary>
        public float OverlayOpacity
        {
            get { return (float)GetValue(OverlayOpacityProperty); }
            set { SetValue(OverlayOpacityProperty, value); }
        }

        public Color OverlayBackgroundColor
        {
            get { return (Color)GetValue(OverlayBackgroundColorProperty); }
            set { SetValue(OverlayBackgroundColorProperty, value); }
        }

        public OverlayShape Shape
        {
            get { return (OverlayShape)GetValue(ShapeProperty); }
            set { SetValue(ShapeProperty, value); }
        }

        /// <summary>
        /// Hiding is only a property value; the view stays in the layout either way.
        /// </summary>
        public bool ShowOverlay
        {
            get { return (bool)GetValue(ShowOverlayProperty); }
            set { SetValue(ShowOverlayProperty, value); }
        }
    }
}
