// Stand-in for C1.Xamarin.Forms.Gauge (ComponentOne gauges, a licensed package not available here): the
// linear gauge and bullet graph with the bindable properties the pages set. The gauge shows its value as
// text ("Value / Max") so the device stand-in can read it.
using Xamarin.Forms;

namespace C1.Xamarin.Forms.Gauge
{
    public enum LinearGaugeDirection
    {
        Left,
        Right,
        Up,
        Down
    }

    public enum GaugeShowText
    {
        None,
        Value,
        MinMax,
        All
    }

    public class C1Gauge : ContentView
    {
        public static readonly BindableProperty IsReadOnlyProperty = BindableProperty.Create(nameof(IsReadOnly), typeof(bool), typeof(C1Gauge), true);
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(C1Gauge), 0d, propertyChanged: Redraw);
        public static readonly BindableProperty MinProperty = BindableProperty.Create(nameof(Min), typeof(double), typeof(C1Gauge), 0d, propertyChanged: Redraw);
        public static readonly BindableProperty MaxProperty = BindableProperty.Create(nameof(Max), typeof(double), typeof(C1Gauge), 100d, propertyChanged: Redraw);
        public static readonly BindableProperty PointerColorProperty = BindableProperty.Create(nameof(PointerColor), typeof(Color), typeof(C1Gauge), Color.Default);
        public static readonly BindableProperty FaceColorProperty = BindableProperty.Create(nameof(FaceColor), typeof(Color), typeof(C1Gauge), Color.Default);
        public static readonly BindableProperty ThicknessProperty = BindableProperty.Create(nameof(Thickness), typeof(double), typeof(C1Gauge), 0.8d);
        public static readonly BindableProperty ShowRangesProperty = BindableProperty.Create(nameof(ShowRanges), typeof(bool), typeof(C1Gauge), true);
        public static readonly BindableProperty IsAnimatedProperty = BindableProperty.Create(nameof(IsAnimated), typeof(bool), typeof(C1Gauge), true);
        public static readonly BindableProperty ShowTextProperty = BindableProperty.Create(nameof(ShowText), typeof(GaugeShowText), typeof(C1Gauge), GaugeShowText.None, propertyChanged: Redraw);

        readonly Label text = new Label();

        public C1Gauge()
        {
            Content = text;
            UpdateText();
        }

        public bool IsReadOnly { get => (bool)GetValue(IsReadOnlyProperty); set => SetValue(IsReadOnlyProperty, value); }
        public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public double Min { get => (double)GetValue(MinProperty); set => SetValue(MinProperty, value); }
        public double Max { get => (double)GetValue(MaxProperty); set => SetValue(MaxProperty, value); }
        public Color PointerColor { get => (Color)GetValue(PointerColorProperty); set => SetValue(PointerColorProperty, value); }
        public Color FaceColor { get => (Color)GetValue(FaceColorProperty); set => SetValue(FaceColorProperty, value); }
        public double Thickness { get => (double)GetValue(ThicknessProperty); set => SetValue(ThicknessProperty, value); }
        public bool ShowRanges { get => (bool)GetValue(ShowRangesProperty); set => SetValue(ShowRangesProperty, value); }
        public bool IsAnimated { get => (bool)GetValue(IsAnimatedProperty); set => SetValue(IsAnimatedProperty, value); }
        public GaugeShowText ShowText { get => (GaugeShowText)GetValue(ShowTextProperty); set => SetValue(ShowTextProperty, value); }

        static void Redraw(BindableObject bindable, object oldValue, object newValue) => ((C1Gauge)bindable).UpdateText();

        /// <summary>The gauge as text, for a host without drawing.</summary>
        protected virtual void UpdateText()
        {
            // Only Value and Max reach the text: Value 42 and Max 100 show "42 / 100". Min and
            // ShowText call this yet change nothing, and no pointer, face, scale or range is drawn
            // as the real gauge does.
            text.Text = $"{Value} / {Max}";
        }
    }

    public class C1LinearGauge : C1Gauge
    {
        public static readonly BindableProperty DirectionProperty = BindableProperty.Create(nameof(Direction), typeof(LinearGaugeDirection), typeof(C1LinearGauge), LinearGaugeDirection.Right);

        /// <summary>
        /// Direction is only stored here; the real linear gauge lays its bar out along it.
        /// </summary>
        public LinearGaugeDirection Direction { get => (LinearGaugeDirection)GetValue(DirectionProperty); set => SetValue(DirectionProperty, value); }
    }

    public class C1BulletGraph : C1LinearGauge
    {
        public static readonly BindableProperty BadProperty = BindableProperty.Create(nameof(Bad), typeof(double), typeof(C1BulletGraph), 0d);
        public static readonly BindableProperty GoodProperty = BindableProperty.Create(nameof(Good), typeof(double), typeof(C1BulletGraph), 0d);
        public static readonly BindableProperty TargetProperty = BindableProperty.Create(nameof(Target), typeof(double), typeof(C1BulletGraph), 0d);
        public static readonly BindableProperty BadRangeColorProperty = BindableProperty.Create(nameof(BadRangeColor), typeof(Color), typeof(C1BulletGraph), Color.Default);
        public static readonly BindableProperty GoodRangeColorProperty = BindableProperty.Create(nameof(GoodRangeColor), typeof(Color), typeof(C1BulletGraph), Color.Default);
        public static readonly BindableProperty TargetColorProperty = BindableProperty.Create(nameof(TargetColor), typeof(Color), typeof(C1BulletGraph), Color.Default);

        /// <summary>
        /// Bad, Good, Target and their colours are only stored; the real bullet graph draws them as
        /// bands and a target mark.
        /// </summary>
        public double Bad { get => (double)GetValue(BadProperty); set => SetValue(BadProperty, value); }
        public double Good { get => (double)GetValue(GoodProperty); set => SetValue(GoodProperty, value); }
        public double Target { get => (double)GetValue(TargetProperty); set => SetValue(TargetProperty, value); }
        public Color BadRangeColor { get => (Color)GetValue(BadRangeColorProperty); set => SetValue(BadRangeColorProperty, value); }
        public Color GoodRangeColor { get => (Color)GetValue(GoodRangeColorProperty); set => SetValue(GoodRangeColorProperty, value); }
        public Color TargetColor { get => (Color)GetValue(TargetColorProperty); set => SetValue(TargetColorProperty, value); }
    }
}
