/*
 * Fetches the device's public IP as plain text from the ipify service, or from a base address set
 * in IPIFY_API_BASE_URI. Returns null on a non-success status.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace MobileTAv4.Services
{
    public class NetworkIPService
    {
        public async Task<string> GetNetWorkIPAsync()
        {
            HttpClient client = new HttpClient
            {
                BaseAddress = new System.Uri(System.Environment.GetEnvironmentVariable("IPIFY_API_BASE_URI") ?? "https://api.ipify.org/")

            };

            var response = await client.GetAsync("");
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadAsStringAsync();
            }
            return null;
        }
    }
}
