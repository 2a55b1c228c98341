using System;
using System.Threading.Tasks;

using Luxand;

namespace MobileTAv4.CustomCamera
{
    /// <summary>
    /// The camera used for face clocking: the camera view plus the face check's reports (status of
    /// the face in view, the verification and comparison results, the face found).
    /// </summary>
    public class CameraViewWrapper : CameraView
    {
        public event EventHandler<FacesProcessor.FaceProcessReportData> StatusReported;
        public event EventHandler<byte[]> VerifySuccess;
        public event EventHandler VerifyFailed;
        public event EventHandler<float> CompairingResult;

        /// <summary>
        /// The JPEG of the last face the check found.
        /// </summary>
        public byte[] FaceImageBytes { get; set; }
        public byte[] FaceImage => FaceImageBytes;

        public Task StopCameraAsync(Action stopped)
        {
            IsCameraOpen = false;
            stopped?.Invoke();
            return Task.CompletedTask;
        }

        public void RaiseStatusReported(FacesProcessor.FaceProcessReportData data)
        {
            StatusReported?.Invoke(this, data);
        }

        public void RaiseVerifySuccess(byte[] faceData)
        {
            FaceImageBytes = faceData;
            VerifySuccess?.Invoke(this, faceData);
        }

        public void RaiseVerifyFailed()
        {
            VerifyFailed?.Invoke(this, EventArgs.Empty);
        }

        public void RaiseCompairingResult(float similar)
        {
            CompairingResult?.Invoke(this, similar);
        }
    }
}
