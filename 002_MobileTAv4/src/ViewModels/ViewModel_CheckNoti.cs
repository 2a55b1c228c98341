using System.Net.Http;
using System.Threading.Tasks;

namespace MobileTAv4.ViewModels
{
    /// <summary>The check-status view model as TimeEntryPage calls it (see ViewModel_TimeEntry).</summary>
    public class ViewModel_CheckNoti
    {
        public Task<ViewModel_Message> PostAPI(string url) => ViewModel_Message.SendAsync(HttpMethod.Post, url);
    }
}
