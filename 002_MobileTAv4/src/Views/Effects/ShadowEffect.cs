using Xamarin.Forms;

namespace MobileTAv4.Effects
{
    /// <summary>
    /// A drop shadow behind a view: blur radius, offset and colour. The platform effect
    /// "MobileTAv4.ShadowEffect" draws it; without one the view shows no shadow.
    /// </summary>
    public class ShadowEffect : RoutingEffect
    {
        public float Radius { get; set; }
        public float DistanceX { get; set; }
        public float DistanceY { get; set; }
        public Color Color { get; set; }

        public ShadowEffect() : base("MobileTAv4.ShadowEffect")
        {
        }
    }
}
