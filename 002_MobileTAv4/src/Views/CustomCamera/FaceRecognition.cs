    
/*
 * Plain data holders with no behaviour: options carrying a comparison image and a liveness switch,
 * and event arguments carrying status flags, raw bytes and an array of per-face results with
 * identity, score and face-position values.
 */
using Xamarin.Forms;

namespace MobileTAv4.Views.CustomCamera
{
    public class FaceRecognitionEventArgs
    {
        public bool FaceSDKInitialed { get; set; }
        public bool FaceForCompareDetected { get; set; }
        public byte[] RawDatas { get; set; }
        
        public FaceRecognitionResult[] FaceRecognitionResults { get; set; }
    }
    
    public class FaceRecognitionResult
    {
        public long ID { get; set; }
        public string Name { get; set; }

        public float Liveness { get; set; }
        public float Similar { get; set; }

        public float FaceWidthRatio { get; set; }
        public float FaceOffsetX { get; set; }
        public float FaceOffsetY { get; set; }        
    }

    public class FaceRecognitionOptions
    {
        public byte[] CompareImageBytes { get; set; }
        public bool EnableLiveness { get; set; }
    }
}
