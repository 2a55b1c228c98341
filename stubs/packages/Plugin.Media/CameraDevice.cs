// Stand-in for Plugin.Media.Abstractions.CameraDevice (package Xam.Plugin.Media, not served here): the
// camera choice the photo helpers pass on.
namespace Plugin.Media.Abstractions
{
    public enum CameraDevice
    {
        Rear,
        Front
    }
}
