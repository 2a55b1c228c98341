namespace Luxand
{
    /// <summary>
    /// One detected face of a frame: its width as a share of the frame width, its centre's offset
    /// from the frame centre as shares of the frame, and its liveness score.
    /// </summary>
    public class FaceDetectData
    {
        public long Id { get; }
        public float FaceWidthRatio { get; }
        public float FaceCenterOffesetRatioX { get; }
        public float FaceCenterOffesetRatioY { get; }
        public float Liveness { get; }

        public FaceDetectData(long id, float faceWidthRatio, float faceCenterOffesetRatioX, float faceCenterOffesetRatioY, float liveness)
        {
            Id = id;
            FaceWidthRatio = faceWidthRatio;
            FaceCenterOffesetRatioX = faceCenterOffesetRatioX;
            FaceCenterOffesetRatioY = faceCenterOffesetRatioY;
            Liveness = liveness;
        }
    }
}
