/*
 * Declares SetLocale, an awaitable call taking a culture name string.
 */
using System.Threading.Tasks;

namespace MobileTAv4.Services
{
    public interface ILocalize
    {
        Task SetLocale(string culture);
    }
}
