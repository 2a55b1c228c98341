// Stands in for Android.Views of Mono.Android as 003 calls it: View and ViewGroup (size, layout,
// focus, touch, click and drag hooks), MotionEvent, DragEvent, SurfaceView, the window manager,
// window attributes and layout observer, the input method manager, and the enum values the
// renderers use. Nothing is drawn.
using System;
using System.Collections.Generic;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public enum TextAlignment
    {
        Inherit = 0,
        Gravity = 1,
        TextStart = 2,
        TextEnd = 3,
        Center = 4,
        ViewStart = 5,
        ViewEnd = 6,
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 1,
        Left = 3,
        Right = 5,
        CenterVertical = 16,
        Center = 17,
    }

    public enum FocusSearchDirection
    {
        Backward = 1,
        Forward = 2,
        Left = 17,
        Up = 33,
        Right = 66,
        Down = 130,
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 1073741824,
        AtMost = -2147483648,
    }

    public enum DragAction
    {
        Started = 1,
        Location = 2,
        Drop = 3,
        Ended = 4,
        Entered = 5,
        Exited = 6,
    }

    public enum SurfaceOrientation
    {
        Rotation0 = 0,
        Rotation90 = 1,
        Rotation180 = 2,
        Rotation270 = 3,
    }

    public interface IViewParent
    {
        IViewParent Parent { get; }
    }

    public class View : Java.Lang.Object
    {
        IOnDragListener _dragListener;

        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }
        public Drawable Background { get; set; }
        public int Id { get; set; }
        public IViewParent Parent { get; internal set; }
        public float TranslationY { get; set; }
        public float Elevation { get; set; }
        public StateListAnimator StateListAnimator { get; set; }
        public bool Focusable { get; set; } = true;
        public bool IsFocused { get; private set; }
        public bool VerticalScrollBarEnabled { get; set; } = true;
        public TextAlignment TextAlignment { get; set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }

        public event EventHandler Click;

        public ViewTreeObserver ViewTreeObserver => RootView._observer ?? (RootView._observer = new ViewTreeObserver());
        ViewTreeObserver _observer;

        public View RootView => Parent is View parent ? parent.RootView : this;

        /// <summary>
        /// A new Binder is made on each call here, so two tokens of one window are never the same
        /// object; Android returns the window's one token, or null when the view is not attached.
        /// </summary>
        public Android.OS.IBinder WindowToken => new Android.OS.Binder(RootView);

        /// <summary>The part of the window not covered by the system's bars and keyboard: here all of it.</summary>
        public void GetWindowVisibleDisplayFrame(Rect outRect)
        {
            var metrics = Context.Resources.DisplayMetrics;
            outRect.Left = 0;
            outRect.Top = 0;
            outRect.Right = metrics.WidthPixels;
            outRect.Bottom = metrics.HeightPixels;
        }

        public virtual View FindFocus() => IsFocused ? this : null;

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        /// <summary>
        /// Focusable is not checked, and any other focused view keeps its focus here. On Android, a
        /// view that is not focusable refuses focus, and only one view in a window holds it.
        /// </summary>
        public bool RequestFocus()
        {
            if (!IsFocused)
            {
                IsFocused = true;
                OnFocusChanged(true, FocusSearchDirection.Down, null);
            }
            return true;
        }

        public void ClearFocus()
        {
            if (IsFocused)
            {
                IsFocused = false;
                OnFocusChanged(false, FocusSearchDirection.Down, null);
            }
        }

        protected virtual void OnFocusChanged(bool gainFocus, FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
        }

        public void SetOnDragListener(IOnDragListener listener) => _dragListener = listener;

        public bool DispatchDragEvent(DragEvent e) => _dragListener?.OnDrag(this, e) ?? false;

        /// <summary>
        /// Returns true without sending any drag events; on Android a started drag sends Started
        /// and later events to the views' drag listeners.
        /// </summary>
        public bool StartDrag(ClipData data, DragShadowBuilder shadowBuilder, Java.Lang.Object myLocalState, int flags) => true;

        public virtual bool DispatchTouchEvent(MotionEvent e) => OnTouchEvent(e);

        public virtual bool OnTouchEvent(MotionEvent e) => false;

        /// <summary>
        /// No layout pass follows here, unlike Android, which schedules one.
        /// </summary>
        public void RequestLayout()
        {
        }

        /// <summary>Nothing is drawn on the stand-in device, so the view is not redrawn.</summary>
        public void Invalidate()
        {
        }

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);

        /// <summary>
        /// changed is always true here, while Android passes true only when the bounds differ from
        /// the last layout.
        /// </summary>
        public virtual void Layout(int l, int t, int r, int b)
        {
            Width = r - l;
            Height = b - t;
            OnLayout(true, l, t, r, b);
        }

        /// <summary>
        /// Both are fixed at 0 here; Android derives them from the minimum size and the background.
        /// </summary>
        protected int SuggestedMinimumWidth => 0;
        protected int SuggestedMinimumHeight => 0;

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            MeasuredWidth = measuredWidth;
            MeasuredHeight = measuredHeight;
        }

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
            => SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
        }

        public static int ResolveSize(int size, int measureSpec)
        {
            var specSize = MeasureSpec.GetSize(measureSpec);
            switch (MeasureSpec.GetMode(measureSpec))
            {
                case MeasureSpecMode.AtMost: return Math.Min(size, specSize);
                case MeasureSpecMode.Exactly: return specSize;
                default: return size;
            }
        }

        public static class MeasureSpec
        {
            const int ModeMask = unchecked((int)0xC0000000);

            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & ~ModeMask) | ((int)mode & ModeMask);

            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & ModeMask);

            public static int GetSize(int measureSpec) => measureSpec & ~ModeMask;
        }

        public interface IOnDragListener
        {
            bool OnDrag(View v, DragEvent e);
        }

        public class DragShadowBuilder : Java.Lang.Object
        {
            public DragShadowBuilder(View view)
            {
                View = view;
            }

            public View View { get; }
        }
    }

    public abstract class ViewGroup : View, IViewParent
    {
        readonly List<View> _children = new List<View>();

        protected ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount => _children.Count;

        public View GetChildAt(int index) => _children[index];

        /// <summary>
        /// A child that already has a parent is added here without error; Android throws in that
        /// case.
        /// </summary>
        public void AddView(View child)
        {
            _children.Add(child);
            child.Parent = this;
        }

        public void RemoveView(View child)
        {
            if (_children.Remove(child))
                child.Parent = null;
        }

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        public override View FindFocus()
        {
            if (IsFocused)
                return this;
            foreach (var child in _children)
                if (child.FindFocus() is View focused)
                    return focused;
            return null;
        }

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            // Children are tried in the order added, without checking whether the touch point
            // falls inside them; Android offers the event only to the children under the point,
            // topmost first.
            if (!OnInterceptTouchEvent(e))
                foreach (var child in _children)
                    if (child.DispatchTouchEvent(e))
                        return true;
            return OnTouchEvent(e);
        }

        protected virtual bool DrawChild(Canvas canvas, View child, long drawingTime) => true;

        protected abstract override void OnLayout(bool changed, int l, int t, int r, int b);
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        float _x, _y;

        public MotionEventActions ActionMasked { get; private set; }

        public float GetX() => _x;

        public float GetY() => _y;

        /// <summary>
        /// downTime, eventTime and metaState are dropped here; Android keeps them on the event.
        /// </summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
            => new MotionEvent { ActionMasked = action, _x = x, _y = y };
    }

    public sealed class DragEvent : Java.Lang.Object
    {
        public DragAction Action { get; internal set; }
        public Java.Lang.Object LocalState { get; internal set; }
    }

    public sealed class ViewConfiguration : Java.Lang.Object
    {
        /// <summary>
        /// Fixed at 24 here; on Android it is scaled by the display density.
        /// </summary>
        public int ScaledTouchSlop => 24;

        public static ViewConfiguration Get(Context context) => new ViewConfiguration();
    }

    public interface ISurfaceHolder
    {
        void AddCallback(ISurfaceHolderCallback callback);
    }

    public interface ISurfaceHolderCallback
    {
        void SurfaceCreated(ISurfaceHolder holder);
        void SurfaceChanged(ISurfaceHolder holder, Format format, int width, int height);
        void SurfaceDestroyed(ISurfaceHolder holder);
    }

    /// <summary>
    /// Its surface is created when the view is first laid out, and changed on each layout, as when
    /// a real one is shown.
    /// </summary>
    public class SurfaceView : View
    {
        readonly SurfaceHolder _holder = new SurfaceHolder();
        bool _created;

        public SurfaceView(Context context) : base(context)
        {
        }

        public ISurfaceHolder Holder => _holder;

        public override void Layout(int l, int t, int r, int b)
        {
            base.Layout(l, t, r, b);
            if (!_created)
            {
                _created = true;
                foreach (var c in _holder.Callbacks.ToArray())
                    c.SurfaceCreated(_holder);
            }
            foreach (var c in _holder.Callbacks.ToArray())
                c.SurfaceChanged(_holder, Format.Rgba8888, r - l, b - t);
        }

        sealed class SurfaceHolder : Java.Lang.Object, ISurfaceHolder
        {
            public readonly List<ISurfaceHolderCallback> Callbacks = new List<ISurfaceHolderCallback>();

            public void AddCallback(ISurfaceHolderCallback callback) => Callbacks.Add(callback);
        }
    }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    public sealed class Display : Java.Lang.Object
    {
        public SurfaceOrientation Rotation { get; set; } = SurfaceOrientation.Rotation0;
    }

    public sealed class WindowManager : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    public class WindowManagerLayoutParams : Java.Lang.Object
    {
        /// <summary>-1: no override, the system brightness applies.</summary>
        public float ScreenBrightness { get; set; } = -1f;

        public int CopyFrom(WindowManagerLayoutParams o)
        {
            ScreenBrightness = o.ScreenBrightness;
            return 0;
        }
    }

    public class Window : Java.Lang.Object
    {
        public View DecorView { get; } = new Android.Widget.FrameLayout(Android.App.Application.Context);

        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
    }

    public sealed class ViewTreeObserver : Java.Lang.Object
    {
        public event EventHandler GlobalLayout;

        public void DispatchOnGlobalLayout() => GlobalLayout?.Invoke(this, EventArgs.Empty);
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2,
    }

    /// <summary>The stand-in device has no soft keyboard on screen, so there is nothing to hide.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => false;
    }
}
