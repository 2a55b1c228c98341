// Stands in for the renderer bases of Xamarin.Forms.Platform.Android as 003 subclasses them:
// VisualElementRenderer/ViewRenderer (element, native control, element and property changes, focus
// requests), the Entry, Editor, DatePicker, TimePicker, ListView, Picker and Frame renderers, the
// ViewCell renderer, ExportRendererAttribute, and the Color and Context extensions. A renderer is
// made and given its element by whatever plays the screen; nothing is drawn.
using System;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Internals;
using AColor = Android.Graphics.Color;
using AListView = Android.Widget.ListView;
using AView = Android.Views.View;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }

        public ExportRendererAttribute(Type handler, Type target, Type[] supportedVisuals) : base(handler, target, supportedVisuals)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer : IRegisterable, IDisposable
    {
        VisualElement Element { get; }
        AView View { get; }
        void SetElement(VisualElement element);
    }

    public abstract class VisualElementRenderer<TElement> : ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        AView IVisualElementRenderer.View => this;

        public event EventHandler<ElementChangedEventArgs<TElement>> ElementChanged;

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        public void SetElement(TElement element)
        {
            var oldElement = Element;
            if (oldElement != null)
                oldElement.PropertyChanged -= OnElementPropertyChanged;
            Element = element;
            if (element != null)
                element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) => ElementChanged?.Invoke(this, e);

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            for (var i = 0; i < ChildCount; i++)
                GetChildAt(i).Layout(0, 0, r - l, b - t);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
                Element.PropertyChanged -= OnElementPropertyChanged;
            base.Dispose(disposing);
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null)
                RemoveView(Control);
            Control = control;
            AddView(control);
            // The next layout pass measures and lays out the new control (here over the whole screen).
            new global::Android.OS.Handler(global::Android.OS.Looper.MainLooper).Post(() =>
            {
                var metrics = Context.Resources.DisplayMetrics;
                control.Measure(MeasureSpec.MakeMeasureSpec(metrics.WidthPixels, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(metrics.HeightPixels, MeasureSpecMode.Exactly));
                control.Layout(0, 0, metrics.WidthPixels, metrics.HeightPixels);
            });
        }

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            if (e.OldElement != null)
                e.OldElement.FocusChangeRequested -= OnFocusChangeRequested;
            if (e.NewElement != null)
                e.NewElement.FocusChangeRequested += OnFocusChangeRequested;
            base.OnElementChanged(e);
        }

        protected virtual void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
        {
            if (Control == null)
                return;
            if (e.Focus)
                e.Result = Control.RequestFocus();
            else
            {
                Control.ClearFocus();
                e.Result = true;
            }
        }
    }

    public class ViewRenderer : ViewRenderer<View, AView>
    {
        public ViewRenderer(Context context) : base(context)
        {
        }
    }

    public class FormsEditText : EditText
    {
        public FormsEditText(Context context) : base(context)
        {
        }
    }

    public class EntryRenderer : ViewRenderer<Entry, FormsEditText>
    {
        public EntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            // Only the native view is made: unlike Xamarin.Forms, the Entry's text, placeholder
            // and later changes are never copied to it.
            if (e.NewElement != null && Control == null)
                SetNativeControl(new FormsEditText(Context));
            base.OnElementChanged(e);
        }
    }

    public class EditorRenderer : ViewRenderer<Editor, FormsEditText>
    {
        public EditorRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            if (e.NewElement != null && Control == null)
                SetNativeControl(new FormsEditText(Context));
            base.OnElementChanged(e);
        }
    }

    public class DatePickerRenderer : ViewRenderer<DatePicker, EditText>
    {
        public DatePickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            if (e.NewElement != null && Control == null)
                SetNativeControl(new EditText(Context) { Text = e.NewElement.Date.ToString(e.NewElement.Format) });
            base.OnElementChanged(e);
        }
    }

    /// <summary>The time chosen in the time dialog goes back to the element through OnTimeSet.</summary>
    public class TimePickerRenderer : ViewRenderer<TimePicker, EditText>, TimePickerDialog.IOnTimeSetListener
    {
        public TimePickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<TimePicker> e)
        {
            if (e.NewElement != null && Control == null)
                SetNativeControl(new EditText(Context) { Text = DateTime.Today.Add(e.NewElement.Time).ToString(e.NewElement.Format) });
            base.OnElementChanged(e);
        }

        void TimePickerDialog.IOnTimeSetListener.OnTimeSet(global::Android.Widget.TimePicker view, int hourOfDay, int minute)
        {
            var controller = (IElementController)Element;
            controller.SetValueFromRenderer(TimePicker.TimeProperty, new TimeSpan(hourOfDay, minute, 0));
            controller.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            Control.ClearFocus();
        }
    }

    public class ListViewRenderer : ViewRenderer<ListView, AListView>
    {
        public ListViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            if (e.NewElement != null && Control == null)
                SetNativeControl(new AListView(Context));
            base.OnElementChanged(e);
        }
    }

    public class CellRenderer : IRegisterable
    {
        public AView GetCell(Cell item, AView convertView, ViewGroup parent, Context context)
            => GetCellCore(item, convertView, parent, context);

        protected virtual AView GetCellCore(Cell item, AView convertView, ViewGroup parent, Context context)
            => new FrameLayout(context);
    }

    public class ViewCellRenderer : CellRenderer
    {
        /// <summary>
        /// Returns an empty FrameLayout and ignores convertView; Xamarin.Forms renders the
        /// ViewCell's View into the row and reuses convertView where it can.
        /// </summary>
        protected override AView GetCellCore(Cell item, AView convertView, ViewGroup parent, Context context)
            => new FrameLayout(context);
    }

    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color self)
            => new AColor((byte)(byte.MaxValue * self.R), (byte)(byte.MaxValue * self.G), (byte)(byte.MaxValue * self.B), (byte)(byte.MaxValue * self.A));
    }

    public static class ContextExtensions
    {
        /// <summary>
        /// Falls back to Forms.Context; Xamarin.Forms instead unwraps ContextWrapper base contexts
        /// until it finds an Activity, or returns null.
        /// </summary>
        public static Activity GetActivity(this Context context) => context as Activity ?? Forms.Context as Activity;
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    public class PickerRenderer : ViewRenderer<Picker, EditText>
    {
        public PickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            if (e.NewElement != null && Control == null)
                SetNativeControl(new EditText(Context));
            base.OnElementChanged(e);
        }
    }

    /// <summary>The frame is its own native view (a card).</summary>
    public class FrameRenderer : VisualElementRenderer<Frame>
    {
        public FrameRenderer(Context context) : base(context)
        {
        }

        protected ViewGroup Control => this;
    }
}
