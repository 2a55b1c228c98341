/*
 * Exposes camera control as a Xamarin.Forms view that does no camera work itself: it raises
 * events, and subscribed handlers open, close, switch, zoom and capture. Pinch and vertical pan
 * gestures become ZoomIn or ZoomOut events carrying the size of the change, emitted only in steps
 * larger than 0.05. OpenCameraAsync awaits a single result-returning handler behind a flag that
 * blocks overlapping calls. GetStreamAsync asks a handler for an image string and passes any
 * non-empty result through Drawing2DServices for EXIF rotation and resizing.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileTAv4.Views
{
    public class LiveCameraView : View
    {
        /// <summary>
        /// Set for the whole of an OpenCameraAsync call and cleared in its finally block, so a
        /// second call made meanwhile returns false at once.
        /// </summary>
        private bool _OnOpenCamera = false;

        public static readonly BindableProperty CameraProperty = BindableProperty.Create(
            propertyName: "Camera",
            returnType: typeof(CameraOptions),
            declaringType: typeof(MobileTAv4.Views.LiveCameraView),
            defaultValue: CameraOptions.Rear);

        public CameraOptions Camera
        {
            get { return (CameraOptions)GetValue(CameraProperty); }
            set { SetValue(CameraProperty, value); }
        }

        public static readonly BindableProperty AutoRunProperty = BindableProperty.Create(
            propertyName: "AutoRun",
            returnType: typeof(bool),
            declaringType: typeof(bool),
            defaultValue: false);

        public bool AutoRun
        {
            get { return (bool)GetValue(AutoRunProperty); }
            set { SetValue(AutoRunProperty, value); }
        }

        public delegate Task<bool> OpenCameraDelegate(CameraOptions camera);

        public event EventHandler<CameraOptions> OpenCamera;
        public event OpenCameraDelegate OpenCameraEvent;
        public event EventHandler CloseCamera;
        public event EventHandler SwitchCamera;
        public event EventHandler<double?> ZoomInCamera;
        public event EventHandler<double?> ZoomOutCamera;

        public delegate Task<string> GetStreamDelegate();

        public event GetStreamDelegate GetLiveStream;

        /// <summary>
        /// Pinch state reset at each gesture start: currentScale accumulates the pinch, and
        /// lastScale holds its value at the last emitted zoom step.
        /// </summary>
        double startScale;
        double currentScale;
        double lastScale;
        /// <summary>
        /// Pan position, as a fraction of the view's height, at the last emitted zoom step.
        /// </summary>
        double lastRatio;

        public LiveCameraView()
        {
            var pinchGesture = new PinchGestureRecognizer();
            pinchGesture.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinchGesture);

            var panGesture = new PanGestureRecognizer();
            panGesture.PanUpdated += PanGesture_PanUpdated;
            GestureRecognizers.Add(panGesture);

        }

        private void PanGesture_PanUpdated(object sender, PanUpdatedEventArgs e)
        {
            if (e.StatusType == GestureStatus.Started)
            {
                lastRatio = 0;
            }

            if (e.StatusType == GestureStatus.Running)
            {
                // Example: TotalY 60 on a 600-high view gives ratio 0.1, and ch is 0.1 against
                // lastRatio 0; that exceeds 0.05, so lastRatio becomes 0.1 and, because ch is
                // positive (dragging down), ZoomOut(0.1) fires, while dragging up gives a negative
                // ch and ZoomIn.
                var ratio = e.TotalY / this.Height;
                var ch = ratio - lastRatio;
                // Changes of 0.05 or less raise no event and leave the reference point unchanged,
                // so small movements add up until they cross the threshold.
                if (Math.Abs(ch) > 0.05)
                {
                    lastRatio = ratio;
                    if (ch > 0)
                    {
                        ZoomOut(Math.Abs(ch));
                    }
                    else
                    {
                        ZoomIn(Math.Abs(ch));
                    }
                }
            }
        }

        private void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (e.Status == GestureStatus.Started)
            {
                startScale = 1;
                currentScale = 1;
                lastScale = 1;
            }
            if (e.Status == GestureStatus.Running)
            {
                {
                    // Calculate the scale factor to be applied.
                    currentScale += (e.Scale - 1) * startScale;

                    var ch = currentScale - lastScale;
                    if (Math.Abs(ch) > 0.05)
                    {
                        lastScale = currentScale;
                        if (ch > 0)
                        {
                            ZoomIn(Math.Abs(ch));
                        }
                        else
                        {
                            ZoomOut(Math.Abs(ch));
                        }
                    }
                }
            }
        }

        public async Task<bool> OpenCameraAsync()
        {
            if (!_OnOpenCamera)
            {
                _OnOpenCamera = true;
                try
                {
                    // The flag is already set during this half-second wait, so calls arriving now
                    // are refused.
                    await Task.Delay(500);

                    if (OpenCameraEvent != null)
                    {
                        _OnOpenCamera = true;
                        // With several subscribers, all of them run, but only the last handler's
                        // result is returned.
                        var opened = await OpenCameraEvent(Camera);
                        _OnOpenCamera = false;
                        return opened;
                    }
                    else
                    {
                        return false;
                    }
                }
                finally
                {
                    _OnOpenCamera = false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Fire-and-forget counterpart of OpenCameraAsync, with no guard and no result.
        /// </summary>
        public void Open()
        {
            OpenCamera?.Invoke(this, Camera);
        }

        public void Close()
        {
            CloseCamera?.Invoke(this, EventArgs.Empty);
        }

        public void Switch()
        {
            SwitchCamera?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Passes a null ratio, leaving the zoom step size to the handler.
        /// </summary>
        public void ZoomIn()
        {
            ZoomInCamera?.Invoke(this, null);
        }

        public void ZoomIn(double ratio)
        {
            ZoomInCamera?.Invoke(this, ratio);
        }

        public void ZoomOut()
        {
            ZoomOutCamera?.Invoke(this, null);
        }

        public void ZoomOut(double ratio)
        {
            ZoomOutCamera?.Invoke(this, ratio);
        }

        /// <summary>
        /// quality and maxsize are used only for the resize step; with no handler, or a null or
        /// empty result, an empty string is returned.
        /// </summary>
        public async Task<string> GetStreamAsync(int quality = 70, int maxsize = 480)
        {
            if (GetLiveStream != null)
            {
                var photo = await GetLiveStream();

                if (string.IsNullOrEmpty(photo))
                {
                    return string.Empty;
                }
                else
                {
                    return MobileTAv4.Services.Drawing2DServices.FixedExifRotationAndResize(photo, maxsize, quality);
                }
            }
            else
            {
                return "";
            }
        }
    }
}
