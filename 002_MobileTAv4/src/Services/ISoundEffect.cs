/*
 * Declares one awaitable call that plays a beep sound.
 */
using System.Threading.Tasks;

namespace MobileTAv4.Services
{
    public interface ISoundEffect
    {
        Task PlayBeepSound();
    }
}
