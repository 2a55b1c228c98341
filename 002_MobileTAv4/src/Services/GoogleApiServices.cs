/*
 * Builds Google Maps web service requests for reverse geocoding and time zone lookup, sends them
 * with HTTP GET and deserializes the JSON replies into model objects. Each method picks its API
 * key the same way: it uses App.GoogleApiKey when that is not empty, otherwise the class constant.
 * Each method puts the endpoint path after a base URI that is read from an environment variable.
 * Geocode failures come back as a result object whose status and error_message describe the
 * problem, while time zone failures return null. Only the latitude/longitude geocode overload and
 * GetOffset update the two static counters.
 */
using MobileTAv4.Models;
using MobileTAv4.Views;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace MobileTAv4.Services
{
    public static class GoogleApiServices
    {
        private const string GooglePlacesApiKey = "YOUR_GOOGLE_API_KEY";
        /// <summary>
        /// Read on every access, so a changed environment variable applies to the next request. The
        /// value must end with a slash, because paths are appended to it directly.
        /// </summary>
        private static string GoogleMapsApiBaseUri => Environment.GetEnvironmentVariable("GOOGLE_MAPS_API_BASE_URI") ?? "https://maps.googleapis.com/maps/api/";

        /// <summary>
        /// Incremented after SendAsync returns and before the status check, so non-OK responses are
        /// counted too, but exceptions thrown by the send are not.
        /// </summary>
        public static int countGeo = 0;
        public static int countTimezone = 0;

        public static async Task<Models.GoogleGeocodeModel.GoogleGeocodeResult> GetGeoCodeResult(Position pos, string lang = "th")
        {
            string key = GooglePlacesApiKey;
            if (App.GoogleApiKey != string.Empty)
            {
                key = App.GoogleApiKey;
            }

            // Invariant culture keeps the decimal point a dot. For example, 13.75 and 100.5 give
            // latlng=13.75,100.5 even on a device whose locale writes decimals with commas.
            var url = $"{GoogleMapsApiBaseUri}geocode/json?key={key}&latlng={pos.Latitude.ToString(CultureInfo.InvariantCulture) + "," + pos.Longitude.ToString(CultureInfo.InvariantCulture) }&language={lang}";

            var client = new HttpClient();
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            try
            {
                /// call http get by url with google api key
                var response = await client.SendAsync(request);

                // Only status 200 is parsed. Any other status yields a result whose status and
                // error_message both hold the reason phrase.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    return JsonConvert.DeserializeObject<Models.GoogleGeocodeModel.GoogleGeocodeResult>(await response.Content.ReadAsStringAsync());
                else
                    return new Models.GoogleGeocodeModel.GoogleGeocodeResult() { status = response.ReasonPhrase, error_message = response.ReasonPhrase };
            }
            catch (Exception ex)
            {
                // Network and JSON errors become a result with status "exception", so callers
                // check status instead of catching.
                return new Models.GoogleGeocodeModel.GoogleGeocodeResult() { status = "exception", error_message = ex.Message };
            }
        }

        public static async Task<Models.GoogleGeocodeModel.GoogleGeocodeResult> GetGeoCodeResult(double lat, double lng, string lang = "th")
        {
            string key = GooglePlacesApiKey;
            if (App.GoogleApiKey != string.Empty)
            {
                key = App.GoogleApiKey;
            }

            var url = $"{GoogleMapsApiBaseUri}geocode/json?key={key}&latlng={lat.ToString(CultureInfo.InvariantCulture) + "," + lng.ToString(CultureInfo.InvariantCulture)}&language={lang}";

            var client = new HttpClient();
            var request = new HttpRequestMessage(HttpMethod.Get, url);

            try
            {
                /// call http get by url with google api key
                var response = await client.SendAsync(request);

                // Counted only once a response has arrived.
                countGeo++;
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    return JsonConvert.DeserializeObject<Models.GoogleGeocodeModel.GoogleGeocodeResult>(await response.Content.ReadAsStringAsync());
                else
                    return new Models.GoogleGeocodeModel.GoogleGeocodeResult() { status = response.ReasonPhrase, error_message = response.ReasonPhrase };
            }
            catch (Exception ex)
            {
                return new Models.GoogleGeocodeModel.GoogleGeocodeResult() { status = "exception", error_message = ex.Message };
            }
        }

        public static async Task<GoogleTimezoneModel> GetOffset(String lat, String lon, String timestamp)
        {
            try
            {
                string key = GooglePlacesApiKey;
                if (App.GoogleApiKey != string.Empty)
                {
                    key = App.GoogleApiKey;
                }

                // The latitude, longitude and timestamp strings are inserted unchanged, so the
                // caller decides their number format.
                var url = $"{GoogleMapsApiBaseUri}timezone/json?key={key}&location={lat}" + "," + $"{lon}&timestamp={timestamp}";

                var client = new HttpClient();
                var request = new HttpRequestMessage(HttpMethod.Get, url);

                var response = await client.SendAsync(request);

                countTimezone++;

                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    return JsonConvert.DeserializeObject<GoogleTimezoneModel>(await response.Content.ReadAsStringAsync());
                else
                    return null;
            }
            catch
            {
                // Any exception, including a failed send or unreadable JSON, yields null, just as
                // a non-OK status does, so callers must check for null.
                return null;
            }
        }
    }
}
