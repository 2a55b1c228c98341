using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace MobileTAv4.ViewModels
{
    /// <summary>
    /// The time entry view model as TimeEntryPage calls it: each call sends the request that the url
    /// names (its values are in the query) and returns the server's message.
    /// </summary>
    public class ViewModel_TimeEntry
    {
        public Task<ViewModel_Message> PostAPI(string url) => ViewModel_Message.SendAsync(HttpMethod.Post, url);
        public Task<ViewModel_Message> GetAPIType(string url) => ViewModel_Message.SendAsync(HttpMethod.Get, url);
        public Task<ViewModel_Message> SetProcess(string url) => ViewModel_Message.SendAsync(HttpMethod.Post, url);
    }

    /// <summary>The server's answer: a code ("SYS-200" on success) and a text (JSON data or a message).</summary>
    public class ViewModel_Message
    {
        static readonly HttpClient client = new HttpClient();
        public string MessageCode { get; set; }
        public string MessageText { get; set; }

        /// <summary>Returns null when the server cannot be reached or does not answer a message.</summary>
        public static async Task<ViewModel_Message> SendAsync(HttpMethod method, string url)
        {
            try
            {
                var response = await client.SendAsync(new HttpRequestMessage(method, url));
                return JsonConvert.DeserializeObject<ViewModel_Message>(await response.Content.ReadAsStringAsync());
            }
            catch { return null; }
        }
    }
}
