// Stand-in for Xamarin.Forms.GoogleMaps.Map and its pins, circles, camera and marker icons (package
// Xamarin.Forms.GoogleMaps, not served here). No map is drawn: the control keeps its pins, circles and
// visible region, and the device stand-in can tap a pin or the map through SendPinClicked/SendMapClicked.
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Forms.GoogleMaps
{
    public enum PinType
    {
        Generic,
        Place,
        SavedPin,
        SearchResult
    }

    public sealed class BitmapDescriptor
    {
        internal BitmapDescriptor(Color color, Stream stream)
        {
            Color = color;
            Stream = stream;
        }

        public Color Color { get; }
        public Stream Stream { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor DefaultMarker(Color color) => new BitmapDescriptor(color, null);

        public static BitmapDescriptor FromStream(Stream stream) => new BitmapDescriptor(Color.Default, stream);
    }

    public class Pin : BindableObject
    {
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(Pin), default(string));
        public static readonly BindableProperty AddressProperty = BindableProperty.Create(nameof(Address), typeof(string), typeof(Pin), default(string));
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(Position), typeof(Pin), default(Position));
        public static readonly BindableProperty TypeProperty = BindableProperty.Create(nameof(Type), typeof(PinType), typeof(Pin), default(PinType));
        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(BitmapDescriptor), typeof(Pin), default(BitmapDescriptor));

        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
        public string Address { get => (string)GetValue(AddressProperty); set => SetValue(AddressProperty, value); }
        public Position Position { get => (Position)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }
        public PinType Type { get => (PinType)GetValue(TypeProperty); set => SetValue(TypeProperty, value); }
        public BitmapDescriptor Icon { get => (BitmapDescriptor)GetValue(IconProperty); set => SetValue(IconProperty, value); }
        public object Tag { get; set; }
    }

    public class Circle : BindableObject
    {
        public static readonly BindableProperty StrokeWidthProperty = BindableProperty.Create(nameof(StrokeWidth), typeof(float), typeof(Circle), 1f);
        public static readonly BindableProperty StrokeColorProperty = BindableProperty.Create(nameof(StrokeColor), typeof(Color), typeof(Circle), Color.Blue);
        public static readonly BindableProperty FillColorProperty = BindableProperty.Create(nameof(FillColor), typeof(Color), typeof(Circle), Color.Blue);
        public static readonly BindableProperty CenterProperty = BindableProperty.Create(nameof(Center), typeof(Position), typeof(Circle), default(Position));
        public static readonly BindableProperty RadiusProperty = BindableProperty.Create(nameof(Radius), typeof(Distance), typeof(Circle), Distance.FromMeters(1));

        public float StrokeWidth { get => (float)GetValue(StrokeWidthProperty); set => SetValue(StrokeWidthProperty, value); }
        public Color StrokeColor { get => (Color)GetValue(StrokeColorProperty); set => SetValue(StrokeColorProperty, value); }
        public Color FillColor { get => (Color)GetValue(FillColorProperty); set => SetValue(FillColorProperty, value); }
        public Position Center { get => (Position)GetValue(CenterProperty); set => SetValue(CenterProperty, value); }
        public Distance Radius { get => (Distance)GetValue(RadiusProperty); set => SetValue(RadiusProperty, value); }
        public object Tag { get; set; }
    }

    public sealed class UiSettings
    {
        public bool CompassEnabled { get; set; } = true;
        public bool ZoomControlsEnabled { get; set; } = true;
        public bool RotateGesturesEnabled { get; set; } = true;
        public bool ZoomGesturesEnabled { get; set; } = true;
        public bool TiltGesturesEnabled { get; set; } = true;
        public bool ScrollGesturesEnabled { get; set; } = true;
    }

    /// <summary>A camera move: to a position, keeping the zoom when Zoom is null.</summary>
    [TypeConverter(typeof(CameraUpdateConverter))]
    public sealed class CameraUpdate
    {
        internal CameraUpdate(Position position, double? zoom)
        {
            Position = position;
            Zoom = zoom;
        }

        public Position Position { get; }
        public double? Zoom { get; }
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewPosition(Position position) => new CameraUpdate(position, null);

        public static CameraUpdate NewPositionZoom(Position position, double zoomlv) => new CameraUpdate(position, zoomlv);
    }

    /// <summary>Reads "latitude, longitude[, zoom[, rotation[, tilt]]]" as the package's XAML converter does.</summary>
    [Xaml.TypeConversion(typeof(CameraUpdate))]
    public sealed class CameraUpdateConverter : TypeConverter
    {
        /// <summary>
        /// Rotation and tilt parts are ignored here. The package builds a camera position with
        /// bearing and tilt from them.
        /// </summary>
        public override object ConvertFromInvariantString(string value)
        {
            var parts = value?.Split(',');
            if (parts == null || parts.Length < 2)
                throw new InvalidOperationException($"Cannot convert \"{value}\" into {typeof(CameraUpdate)}");
            double Part(int i) => double.Parse(parts[i].Trim(), NumberStyles.Number, CultureInfo.InvariantCulture);
            var position = new Position(Part(0), Part(1));
            return parts.Length >= 3 ? CameraUpdateFactory.NewPositionZoom(position, Part(2)) : CameraUpdateFactory.NewPosition(position);
        }
    }

    public sealed class PinClickedEventArgs : EventArgs
    {
        public PinClickedEventArgs(Pin pin)
        {
            Pin = pin;
        }

        public Pin Pin { get; }
        public bool Handled { get; set; }
    }

    public sealed class MapClickedEventArgs : EventArgs
    {
        public MapClickedEventArgs(Position point)
        {
            Point = point;
        }

        public Position Point { get; }
    }

    public class Map : View
    {
        const double DefaultZoom = 15;

        public static readonly BindableProperty SelectedPinProperty = BindableProperty.Create(nameof(SelectedPin), typeof(Pin), typeof(Map), default(Pin), BindingMode.TwoWay);
        public static readonly BindableProperty InitialCameraUpdateProperty = BindableProperty.Create(nameof(InitialCameraUpdate), typeof(CameraUpdate), typeof(Map),
            CameraUpdateFactory.NewPositionZoom(new Position(41.89, 12.49), 10),
            propertyChanged: (b, o, n) => { var map = (Map)b; if (!map.cameraMoved) map.Apply((CameraUpdate)n); });

        MapSpan visibleRegion;
        bool cameraMoved;

        public Map()
        {
            Pins = new ObservableCollection<Pin>();
            Circles = new ObservableCollection<Circle>();
            Apply(InitialCameraUpdate);
        }

        public IList<Pin> Pins { get; }
        public IList<Circle> Circles { get; }
        public UiSettings UiSettings { get; } = new UiSettings();

        public Pin SelectedPin { get => (Pin)GetValue(SelectedPinProperty); set => SetValue(SelectedPinProperty, value); }
        public CameraUpdate InitialCameraUpdate { get => (CameraUpdate)GetValue(InitialCameraUpdateProperty); set => SetValue(InitialCameraUpdateProperty, value); }

        public MapSpan VisibleRegion
        {
            get => visibleRegion;
            private set
            {
                visibleRegion = value;
                OnPropertyChanged(nameof(VisibleRegion));
            }
        }

        public event EventHandler<PinClickedEventArgs> PinClicked;
        public event EventHandler<MapClickedEventArgs> MapClicked;

        /// <summary>
        /// Here VisibleRegion changes at once and animate is ignored. The package instead moves the
        /// native map and updates VisibleRegion after the camera settles.
        /// </summary>
        public void MoveToRegion(MapSpan mapSpan, bool animate = true)
        {
            cameraMoved = true;
            VisibleRegion = mapSpan ?? throw new ArgumentNullException(nameof(mapSpan));
        }

        public Task MoveCamera(CameraUpdate cameraUpdate)
        {
            cameraMoved = true;
            Apply(cameraUpdate);
            return Task.CompletedTask;
        }

        /// <summary>A tap on a pin: raises PinClicked and, unless handled, selects the pin.</summary>
        public bool SendPinClicked(Pin pin)
        {
            var args = new PinClickedEventArgs(pin);
            PinClicked?.Invoke(this, args);
            if (!args.Handled)
                SelectedPin = pin;
            return args.Handled;
        }

        /// <summary>A tap on the map away from any pin.</summary>
        public void SendMapClicked(Position point)
        {
            SelectedPin = null;
            MapClicked?.Invoke(this, new MapClickedEventArgs(point));
        }

        void Apply(CameraUpdate update)
        {
            if (update == null)
                return;
            // Here the span is computed from the zoom level. The package takes the region the
            // native map reports.
            if (update.Zoom.HasValue || visibleRegion == null)
            {
                // At zoom level z the world's 360 degrees span 2^z tiles of 256 points.
                double degrees = 360.0 / Math.Pow(2, update.Zoom ?? DefaultZoom);
                VisibleRegion = new MapSpan(update.Position, degrees, degrees);
            }
            else
            {
                VisibleRegion = new MapSpan(update.Position, VisibleRegion.LatitudeDegrees, VisibleRegion.LongitudeDegrees);
            }
        }
    }
}
