/*
 * Declares a brightness setter taking a float factor and a matching getter.
 */
namespace MobileTAv4.Services
{
    public interface IBrightnessService
    {
        void SetBrightness(float factor);
        float GetBrightness();
    }
}
