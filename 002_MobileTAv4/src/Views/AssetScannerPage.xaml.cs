/*
 * Runs a camera-based QR scanning screen. Both constructors raise overlay layers in z-order,
 * create the view model and bind it. The three-argument constructor relays asset-track item
 * updates to the caller. The parameterless one removes the page from the navigation stack when an
 * asset is found, then raises AssetFounded. On iOS the page listens for the keyboard while visible
 * and lifts the content by the keyboard height. A SkiaSharp canvas draws a square viewfinder with
 * corner brackets and dims everything outside it.
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Services;
using MobileTAv4.ViewModels;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using Xamarin.Forms;

namespace MobileTAv4.Views
{

    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class AssetScannerPage : ContentPage
    {
        /// <summary>
        /// Set by both constructors and used as the BindingContext, so the null-conditional calls
        /// below reach it in either construction path.
        /// </summary>
        private AssetScannerPageViewModel _vm;

        /// <summary>
        /// Raised only for pages built with the three-argument constructor, because only that
        /// constructor subscribes to the view model's update event.
        /// </summary>
        public event EventHandler<ERPAssetTrackItem> AssetTrackItemUpdated;
        /// <summary>
        /// Raised only for pages built with the parameterless constructor, and only after the page
        /// has been popped.
        /// </summary>
        public event EventHandler<ERPAsset> AssetFounded;
        /// <summary>
        /// Both constructors set this to true and nothing here clears it, so the camera is reopened
        /// every time the page appears.
        /// </summary>
        private bool needOpenCamera;

        public AssetScannerPage(
                ERPTracking assetTrack
                , ERPOrganization currentOrganization
                , ERPRoom currentAssetRoom
        )
        {
            InitializeComponent();

            // RaiseChild moves a child to the top of its parent's z-order. The loading layout is
            // raised after the submenu, so it ends up drawn above it.
            this.absLayout.RaiseChild(this.Submenu);
            this.absLayout.RaiseChild(this.IsLoadingData_Layout);

            this.itemGrid.RaiseChild(this.onSendQRLayout);

            this.contentGrid.RaiseChild(this.cameraOverlay);
            this.cameraOverlay.RaiseChild(this.qrInfo);

            _vm = new AssetScannerPageViewModel(
                assetTrack
                , currentOrganization
                , currentAssetRoom);
            // This path forwards only track-item updates; AssetFounded is never raised for pages
            // built this way.
            _vm.AssetTrackItemUpdated += _vm_AssetTrackItemUpdated;

            BindingContext = _vm;

            needOpenCamera = true;
        }

        public AssetScannerPage()
        {
            InitializeComponent();

            this.absLayout.RaiseChild(this.Submenu);
            this.absLayout.RaiseChild(this.IsLoadingData_Layout);

            this.itemGrid.RaiseChild(this.onSendQRLayout);

            this.contentGrid.RaiseChild(this.cameraOverlay);
            this.cameraOverlay.RaiseChild(this.qrInfo);

            _vm = new AssetScannerPageViewModel();
            _vm.AssetFounded += _vm_AssetFounded;

            BindingContext = _vm;

            needOpenCamera = true;
        }

        private void _vm_AssetFounded(object sender, ERPAsset e)
        {
            // The pop is awaited before the event is raised, so handlers run once this page is off
            // the stack and the previous page is showing.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PopAsync();
                this.AssetFounded?.Invoke(sender, e);
            });
        }

        private void _vm_AssetTrackItemUpdated(object sender, ERPAssetTrackItem item)
        {
            this.AssetTrackItemUpdated?.Invoke(sender, item);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (needOpenCamera)
            {
                _vm?.OpenCamera();
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                // Clears any leftover shift and closes the keyboard before listening starts, so
                // the content starts from its resting position.
                content.TranslateTo(0, 0, 0);
                searchBox.Unfocus();
                // This subscription is removed in OnDisappearing. Keeping the two paired stops
                // repeated appearances from stacking handlers.
                DependencyService.Get<IKeyboardNotifications>().KeyboardShowing += LuxandClockingPage_KeyboardShowing;
                DependencyService.Get<IKeyboardNotifications>().StartListening();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (Device.RuntimePlatform == Device.iOS)
            {
                DependencyService.Get<IKeyboardNotifications>().KeyboardShowing -= LuxandClockingPage_KeyboardShowing;
                DependencyService.Get<IKeyboardNotifications>().StopListening();
            }
        }

        private void LuxandClockingPage_KeyboardShowing(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                var keyboardHeightArgs = e as MobileTAv4.Services.KeyboardHeightEventArgs;
                var height = keyboardHeightArgs.Height;
                // Moves the content up by exactly the keyboard height, with zero duration so it
                // jumps instead of animating.
                content.TranslateTo(0, height * (-1), 0);
            }
        }

        private void BorderlessEntry_Unfocused(object sender, FocusEventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Undoes the keyboard shift when the search entry loses focus, then lets the view
                // model react to the lost focus.
                content.TranslateTo(0, 0, 0);
            }

            _vm?.OnUnFocused();
        }

        private void SKCanvasView_PaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKCanvas canvas = args.Surface.Canvas;
            canvas.Clear();

            // Example for a 1000x600 surface: minSize is 600, the frame is 360, half is 180 and
            // the center is (500,300). The corner length is 45, the stroke width 5.625 and the
            // inset 2.8125, so the frame spans x 320–680 and y 120–480.
            float minSize = Math.Min(info.Width, info.Height);
            float frameSize = 0.6f * minSize;
            float halfSize = frameSize / 2;
            SKPoint center = new SKPoint(info.Width / 2, info.Height / 2);
            float cornerLength = frameSize / 8;
            // The stroke width is 1/64 of the frame size. Each line is inset by half that width,
            // so the stroke's outer edge lies on the frame rectangle.
            float corderWidth = cornerLength / 8;
            float corderRadius = corderWidth / 2;

            float left = center.X - halfSize;
            float top = center.Y - halfSize;
            float right = center.X + halfSize;
            float bottom = center.Y + halfSize;

            // Define color of lines
            using (SKPaint paint = new SKPaint())
            {
                paint.Style = SKPaintStyle.Stroke;
                paint.StrokeCap = SKStrokeCap.Round;
                paint.StrokeJoin = SKStrokeJoin.Round;
                paint.Color = SKColor.Parse("#428DE1");
                paint.StrokeWidth = corderWidth;

                // Top-left
                canvas.DrawLine(
                  left + corderRadius
                  , top + corderRadius + cornerLength
                  , left + corderRadius
                  , top + corderRadius
                  , paint);

                // Each corner is two lines that meet at the inset corner point. The round caps and
                // joins close the gap between them.
                canvas.DrawLine(
                  left + corderRadius
                  , top + corderRadius
                  , left + corderRadius + cornerLength
                  , top + corderRadius
                  , paint);

                // Top-right
                canvas.DrawLine(
                  right - corderRadius - cornerLength
                  , top + corderRadius
                  , right - corderRadius
                  , top + corderRadius
                  , paint);

                canvas.DrawLine(
                  right - corderRadius
                  , top + corderRadius
                  , right - corderRadius
                  , top + corderRadius + cornerLength
                  , paint);

                // Bottom-right
                canvas.DrawLine(
                  right - corderRadius
                  , bottom - corderRadius - cornerLength
                  , right - corderRadius
                  , bottom - corderRadius
                  , paint);

                canvas.DrawLine(
                  right - corderRadius
                  , bottom - corderRadius
                  , right - corderRadius - cornerLength
                  , bottom - corderRadius
                  , paint);

                // Bottom-left
                canvas.DrawLine(
                  left + corderRadius + cornerLength
                  , bottom - corderRadius
                  , left + corderRadius
                  , bottom - corderRadius
                  , paint);

                canvas.DrawLine(
                  left + corderRadius
                  , bottom - corderRadius
                  , left + corderRadius
                  , bottom - corderRadius - cornerLength
                  , paint);
            }

            // Saves the canvas state before the clip below narrows the drawable area.
            canvas.Save();

            using (SKPath backPath = new SKPath())
            {
                backPath.AddRoundRect(new SKRoundRect(new SKRect(left, top, right, bottom), corderRadius, corderRadius));

                // A Difference clip removes the rounded frame rectangle from the drawable area.
                // DrawPaint then fills only the surrounding region with black at alpha 0x40 (about
                // 25%), leaving the viewfinder undimmed.
                canvas.ClipPath(backPath, SKClipOperation.Difference);

                using (SKPaint backPaint = new SKPaint())
                {
                    backPaint.Style = SKPaintStyle.Fill;
                    backPaint.Color = SKColor.Parse("#40000000");
                    canvas.DrawPaint(backPaint);
                }
            }
        }

        /// <summary>
        /// Forwards focus to the view model; BorderlessEntry_Unfocused calls OnUnFocused to match.
        /// </summary>
        private void searchBox_Focused(object sender, FocusEventArgs e)
        {
            _vm?.OnFocused();
        }
    }
}
