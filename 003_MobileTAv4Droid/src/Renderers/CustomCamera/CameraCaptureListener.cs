/*
 * Forwards each completed Camera2 capture's total result to the OnCompleted delegate, and ignores
 * completions when no delegate is set.
 */
using System;
using Android.Hardware.Camera2;
using Java.Lang;

namespace MobileTAv4.Droid.Renderers.CustomCamera
{
    class CameraCaptureListener : CameraCaptureSession.CaptureCallback
    {
        public Action<TotalCaptureResult> OnCompleted;
        public override void OnCaptureCompleted(CameraCaptureSession session, CaptureRequest request, TotalCaptureResult result)
        {
            OnCompleted?.Invoke(result);
        }
    }
}
