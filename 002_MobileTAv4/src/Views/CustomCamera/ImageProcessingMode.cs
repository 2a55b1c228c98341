/*
 * Lists four image processing modes; an unassigned value reads as None.
 */
namespace MobileTAv4.Views.CustomCamera
{
    public enum ImageProcessingMode
    {
        None,
        OldFaceRecognition,
        NewFaceRecognition,
        QRCodeDetection
    }
}
