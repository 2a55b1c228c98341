/*
 * Declares one query an implementation answers: whether animation is enabled.
 */
namespace MobileTAv4.Services
{
    public interface IAnimation
    {
        bool IsAnimationEnable();
    }
}
