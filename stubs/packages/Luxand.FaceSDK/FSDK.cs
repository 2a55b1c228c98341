// Stand-in for the Luxand FaceSDK binding (class Luxand.FSDK), which is licensed and not available here.
// The licence check stays in force: ActivateLibrary always refuses, and every other call answers that the
// library is not activated, so the app gets no face template (README: what face clocking then shows).
namespace Luxand
{
    public static class FSDK
    {
        public const int FSDKE_OK = 0;
        public const int FSDKE_FAILED = -1;
        public const int FSDKE_NOT_ACTIVATED = -2;

        public enum FSDK_IMAGEMODE
        {
            FSDK_IMAGE_GRAYSCALE_8BIT,
            FSDK_IMAGE_COLOR_24BIT,
            FSDK_IMAGE_COLOR_32BIT
        }

        public struct TPoint
        {
            public int x, y;
        }

        public struct TFacePosition
        {
            public int xc, yc, w;
            public int padding;
            public double angle;
        }

        /// <summary>Always refuses: there is no licence here.</summary>
        public static int ActivateLibrary(string licenseKey) => FSDKE_NOT_ACTIVATED;

        public static int InitializeLibrary() => FSDKE_NOT_ACTIVATED;

        /// <summary>
        /// The ref handle is left as the caller passed it, as are width, height and face position
        /// in the calls below; the real library writes them back on success.
        /// </summary>
        public static int LoadImageFromFile(ref int image, string fileName) => FSDKE_NOT_ACTIVATED;

        public static int LoadImageFromBuffer(ref int image, byte[] buffer, int width, int height, int scanLine, FSDK_IMAGEMODE imageMode) => FSDKE_NOT_ACTIVATED;

        public static int FreeImage(int image) => FSDKE_NOT_ACTIVATED;

        public static int GetImageWidth(int image, ref int width) => FSDKE_NOT_ACTIVATED;

        public static int GetImageHeight(int image, ref int height) => FSDKE_NOT_ACTIVATED;

        public static int DetectFace(int image, ref TFacePosition facePosition) => FSDKE_NOT_ACTIVATED;

        public static int DetectFacialFeatures(int image, out TPoint[] facialFeatures)
        {
            facialFeatures = null;
            return FSDKE_NOT_ACTIVATED;
        }

        public static int DetectFacialAttributeUsingFeatures(int image, ref TPoint[] facialFeatures, string attributeName, out string attributeValues, long maxSizeInBytes)
        {
            attributeValues = string.Empty;
            return FSDKE_NOT_ACTIVATED;
        }

        /// <summary>
        /// An empty array comes back where an activated library would fill in a face template.
        /// </summary>
        public static int GetFaceTemplateInRegion(int image, ref TFacePosition facePosition, out byte[] faceTemplate)
        {
            faceTemplate = new byte[0];
            return FSDKE_NOT_ACTIVATED;
        }

        public static int MatchFaces(ref byte[] faceTemplate1, ref byte[] faceTemplate2, ref float similarity) => FSDKE_NOT_ACTIVATED;

        public static int CreateTracker(ref int tracker) => FSDKE_NOT_ACTIVATED;

        public static int LoadTrackerMemoryFromFile(ref int tracker, string fileName) => FSDKE_NOT_ACTIVATED;

        public static int SaveTrackerMemoryToFile(int tracker, string fileName) => FSDKE_NOT_ACTIVATED;

        public static int SetTrackerMultipleParameters(int tracker, string parameters, ref int errorPosition) => FSDKE_NOT_ACTIVATED;

        public static int ClearTracker(int tracker) => FSDKE_NOT_ACTIVATED;

        public static int FeedFrame(int tracker, long cameraIdx, int image, ref long faceCount, out long[] ids, long sizeOfIdsInBytes)
        {
            ids = new long[0];
            faceCount = 0;
            return FSDKE_NOT_ACTIVATED;
        }

        public static int GetTrackerFacePosition(int tracker, long cameraIdx, long id, ref TFacePosition facePosition) => FSDKE_NOT_ACTIVATED;

        public static int GetTrackerFacialAttribute(int tracker, long cameraIdx, long id, string attributeName, out string attributeValues, long maxSizeInBytes)
        {
            attributeValues = string.Empty;
            return FSDKE_NOT_ACTIVATED;
        }

        public static int LockID(int tracker, long id) => FSDKE_NOT_ACTIVATED;

        public static int UnlockID(int tracker, long id) => FSDKE_NOT_ACTIVATED;

        public static int SetName(int tracker, long id, string name) => FSDKE_NOT_ACTIVATED;

        public static int PurgeID(int tracker, long id) => FSDKE_NOT_ACTIVATED;
    }
}
