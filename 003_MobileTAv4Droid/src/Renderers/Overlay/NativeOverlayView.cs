using Android.Content;
using Android.Graphics;
using Android.Views;
using MobileTAv4.Overlay;

namespace MobileTAv4.Droid.Renderers.Overlay
{
    /// <summary>
    /// The native view of OverlayView: the whole view tinted with OverlayBackgroundColor at Opacity,
    /// with a clear window of Shape in its middle, drawn only while ShowOverlay is on. The window is
    /// three quarters of the view's width and 4:3 tall, the size of a face in the camera preview.
    /// Each change redraws the view.
    /// </summary>
    public class NativeOverlayView : View
    {
        readonly bool _drawWindowBorder;
        float _opacity = 0.5f;
        bool _showOverlay = true;
        Color _overlayBackgroundColor = Color.Black;
        OverlayShape _shape = OverlayShape.Oval;

        /// <param name="drawWindowBorder">Also outline the window in the overlay colour.</param>
        public NativeOverlayView(Context context, bool drawWindowBorder) : base(context)
        {
            _drawWindowBorder = drawWindowBorder;
        }

        public float Opacity
        {
            get => _opacity;
            set { _opacity = value; Invalidate(); }
        }

        public bool ShowOverlay
        {
            get => _showOverlay;
            set { _showOverlay = value; Invalidate(); }
        }

        public Color OverlayBackgroundColor
        {
            get => _overlayBackgroundColor;
            set { _overlayBackgroundColor = value; Invalidate(); }
        }

        public OverlayShape Shape
        {
            get => _shape;
            set { _shape = value; Invalidate(); }
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            if (!ShowOverlay)
                return;

            var windowWidth = Width * 0.75f;
            var windowHeight = windowWidth * 4 / 3;
            var window = new RectF((Width - windowWidth) / 2, (Height - windowHeight) / 2, (Width + windowWidth) / 2, (Height + windowHeight) / 2);

            // Even-odd filling leaves the window, which lies inside the full rectangle, clear.
            var path = new Path { FillType = PathFillType.EvenOdd };
            path.AddRect(new RectF(0, 0, Width, Height), Path.Direction.Cw);
            if (Shape == OverlayShape.Oval)
                path.AddOval(window, Path.Direction.Cw);
            else
                path.AddRect(window, Path.Direction.Cw);

            var paint = new Paint { Color = OverlayBackgroundColor, Alpha = (int)(Opacity * 255), AntiAlias = true };
            canvas.DrawPath(path, paint);

            if (_drawWindowBorder)
            {
                var border = new Path();
                if (Shape == OverlayShape.Oval)
                    border.AddOval(window, Path.Direction.Cw);
                else
                    border.AddRect(window, Path.Direction.Cw);
                var borderPaint = new Paint { Color = OverlayBackgroundColor, AntiAlias = true, StrokeWidth = 4 };
                borderPaint.SetStyle(Paint.Style.Stroke);
                canvas.DrawPath(border, borderPaint);
            }
        }
    }
}
