/*
 * Connects a Xamarin.Forms LiveCameraView to the native LiveCamera on Android. OnElementChanged
 * moves the event subscriptions from the old element to the new one and opens the element's camera
 * when AutoRun is set. Opening checks camera, storage-read and storage-write permissions in that
 * order, releases any held camera, and replaces the native control with a new LiveCamera for the
 * chosen camera. Each open or switch therefore builds a fresh view. Close, zoom and capture
 * requests go to the current LiveCamera.
 */
using System;
using Android.Content;

using Android.Views;

using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using MobileTAv4.Views;
using MobileTAv4.Droid.Renderers;


using Xamarin.Essentials;
using static Xamarin.Essentials.Permissions;
using MobileTAv4.Helpers;


[assembly: ExportRenderer(typeof(LiveCameraView), typeof(LiveCameraRenderer))]
namespace MobileTAv4.Droid.Renderers
{
    public class LiveCameraRenderer : ViewRenderer<LiveCameraView, LiveCamera>
    {
        /// <summary>
        /// The current native control, replaced by each open; the handlers read this field, so they
        /// act on the latest one.
        /// </summary>
        LiveCamera liveCamera;
        /// <summary>
        /// The subscribed element, kept so OnElementChanged can unsubscribe from it before moving
        /// to the new element.
        /// </summary>
        LiveCameraView xfCamera;
        public LiveCameraRenderer(Context context) : base(context)
        {

        }
        protected override void OnElementChanged(ElementChangedEventArgs<LiveCameraView> e)
        {
            base.OnElementChanged(e);

            // An empty LiveCamera with no camera is created once, so the view exists before any
            // camera is opened.
            if (Control == null)
            {
                liveCamera = new LiveCamera(Context);

                SetNativeControl(liveCamera);
            }


            if (e.OldElement != null)
            {
                xfCamera.OpenCamera -= XfCamera_OpenCamera;
                xfCamera.CloseCamera -= XfCamera_CloseCamera;
                xfCamera.SwitchCamera -= XfCamera_SwitchCamera;
                xfCamera.GetLiveStream -= XfCamera_GetLiveStream;
                xfCamera.ZoomInCamera -= XfCamera_ZoomInCamera;
                xfCamera.ZoomOutCamera -= XfCamera_ZoomOutCamera;
                xfCamera.OpenCameraEvent -= XfCamera_OpenCameraEvent;

            }
            if (e.NewElement != null)
            {
                xfCamera = e.NewElement;
                xfCamera.OpenCamera += XfCamera_OpenCamera;
                xfCamera.CloseCamera += XfCamera_CloseCamera;
                xfCamera.SwitchCamera += XfCamera_SwitchCamera;
                xfCamera.ZoomInCamera += XfCamera_ZoomInCamera;
                xfCamera.ZoomOutCamera += XfCamera_ZoomOutCamera;
                xfCamera.GetLiveStream += XfCamera_GetLiveStream;
                xfCamera.OpenCameraEvent += XfCamera_OpenCameraEvent;


                // Auto Open camera, if needed
                if (xfCamera.AutoRun)
                {
                    OpenCamera(xfCamera.Camera);

                }
                else
                {
                    // Close camera if control 
                    if (liveCamera != null)
                    {
                        // Without AutoRun, any camera already held is stopped and released, and
                        // the control is left without one.
                        if (liveCamera.Preview != null)
                        {
                            liveCamera.Preview.StopPreview();
                            if (liveCamera.IsFaceDetecting)
                            {
                                liveCamera.Preview.StopFaceDetection();
                                liveCamera.IsFaceDetecting = false;
                            }
                            liveCamera.Preview.Release();
                        }
                    }
                    liveCamera.Preview = null;
                    SetNativeControl(liveCamera);
                }
            }

        }

        private void XfCamera_ZoomOutCamera(object sender, double? ratio)
        {
            liveCamera.ZoomOut(ratio);
        }

        private void XfCamera_ZoomInCamera(object sender, double? ratio)
        {
            liveCamera.ZoomIn(ratio);
        }

        /// <summary>
        /// Returns false without drawing once the element is gone; otherwise it paints each child's
        /// background light gray on every draw before drawing it.
        /// </summary>
        protected override bool DrawChild(Android.Graphics.Canvas canvas, Android.Views.View child, long drawingTime)
        {
            if (this.Element == null)
                return false;
            child.SetBackgroundColor(new Android.Graphics.Color(191, 191, 191));
            return base.DrawChild(canvas, child, drawingTime);
        }

        private async System.Threading.Tasks.Task<bool> XfCamera_OpenCameraEvent(CameraOptions camera)
        {
          return  await OpenCameraAsync(camera);
        }

        /// <summary>
        /// Returns false if any permission is refused. The release and the swap to a new LiveCamera
        /// are queued on the main thread, so true comes back before the new camera exists.
        /// </summary>
        async System.Threading.Tasks.Task<bool> OpenCameraAsync(CameraOptions camera)
        {

            if (await Utility.CheckAndRequestPermissionAsync(new Camera()) != PermissionStatus.Granted)
                return false;

            if (await Utility.CheckAndRequestPermissionAsync(new StorageRead()) != PermissionStatus.Granted)
                return false;


            if (await Utility.CheckAndRequestPermissionAsync(new StorageWrite()) != PermissionStatus.Granted)
                return false;


            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {


                if (liveCamera.Preview != null)
                {
                    liveCamera.Preview.StopPreview();
                    if (liveCamera.IsFaceDetecting)
                    {
                        liveCamera.Preview.StopFaceDetection();
                        liveCamera.IsFaceDetecting = false;
                    }

                    liveCamera.Preview.Release();
                    liveCamera.Preview = null;
                }
                liveCamera = new LiveCamera(Context, camera);
                SetNativeControl(liveCamera);
            });
            return true;

        }


        /// <summary>
        /// A refused permission ends the call with no change; being async void, it returns to its
        /// caller at the first await.
        /// </summary>
        async void OpenCamera(CameraOptions camera)
        {

            if (await Utility.CheckAndRequestPermissionAsync(new Camera()) != PermissionStatus.Granted)
                return;

            if (await Utility.CheckAndRequestPermissionAsync(new StorageRead()) != PermissionStatus.Granted)
                return;


            if (await Utility.CheckAndRequestPermissionAsync(new StorageWrite()) != PermissionStatus.Granted)
                return;

            // The held camera is released before a new LiveCamera opens one, since Camera.Open
            // fails while the device is still held.
            if (liveCamera.Preview != null)
            {
                liveCamera.Preview.StopPreview();
                if (liveCamera.IsFaceDetecting)
                {
                    liveCamera.Preview.StopFaceDetection();
                    liveCamera.IsFaceDetecting = false;
                }

                liveCamera.Preview.Release();
                liveCamera.Preview = null;
            }
            liveCamera = new LiveCamera(Context, camera);
            SetNativeControl(liveCamera);

        }
        private void XfCamera_OpenCamera(object sender, CameraOptions camera)
        {
            OpenCamera(camera);

        }

        /// <summary>
        /// Like the open paths, this releases any camera held, whether or not it is previewing,
        /// and it leaves IsPreviewing unchanged.
        /// </summary>
        void CloseCamera()
        {
            if (liveCamera.Preview != null)
            {
                liveCamera.Preview.StopPreview();
                if (liveCamera.IsFaceDetecting)
                {
                    liveCamera.Preview.StopFaceDetection();
                    liveCamera.IsFaceDetecting = false;
                }

                liveCamera.Preview.Release();
                liveCamera.Preview = null;
                SetNativeControl(liveCamera);
            }
        }

        private void XfCamera_CloseCamera(object sender, EventArgs e)
        {
            CloseCamera();
        }

        /// <summary>
        /// Returns an empty string unless a camera is previewing, which also holds after a capture
        /// until the camera is reopened.
        /// </summary>
        private async System.Threading.Tasks.Task<string> XfCamera_GetLiveStream()
        {
            string bytes = string.Empty;
            if (liveCamera.Preview != null && liveCamera.IsPreviewing)
            {
                bytes = await liveCamera.GetLiveSteamingData();
                return bytes;
            }
            return bytes;

        }

        /// <summary>
        /// Opens whichever camera is not the one held, running the permission checks again;
        /// OpenCamera is async void, so this returns before the new camera is open.
        /// </summary>
        void SwitchCamera()
        {
            // With no camera held, the default of Rear makes the switch open the Front camera.
            CameraOptions cam = CameraOptions.Rear;
            if (liveCamera.Preview != null)
            {
                liveCamera.Preview.StopPreview();
                if (liveCamera.IsFaceDetecting)
                {
                    liveCamera.Preview.StopFaceDetection();
                    liveCamera.IsFaceDetecting = false;
                }
                liveCamera.Preview.Release();
                liveCamera.Preview = null;
                cam = liveCamera.CurrentCamera;
            }
            if (cam == CameraOptions.Front)
            {
                OpenCamera(CameraOptions.Rear);
            }
            else
            {
                OpenCamera(CameraOptions.Front);
            }

        }
        private void XfCamera_SwitchCamera(object sender, EventArgs e)
        {
            SwitchCamera();
        }

        /// <summary>
        /// When disposing, releases any camera still held by the current control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (Control.Preview != null)
                    Control.Preview.Release();
            }
            base.Dispose(disposing);
        }
    }
}
