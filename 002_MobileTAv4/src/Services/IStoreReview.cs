/*
 * Declares opening store listing or review pages by app id, plus an awaitable review request.
 */
using System.Threading.Tasks;

namespace MobileTAv4.Services
{
    public interface IStoreReview
    {
        void OpenStoreListing(string appId);
        void OpenStoreReviewPage(string appId);
        Task RequestReview(bool testMode);
    }
}
