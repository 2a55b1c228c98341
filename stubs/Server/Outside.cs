// Stand-in for the two outside services the app calls directly: Azure Face (detect, verify), under
// /face/v1.0/, and Google Maps geocoding and time zone, under /maps/api/. Answers are computed from
// the request: a face id is derived from the image bytes, two detected faces verify, a person
// verifies when the employee has a profile picture, and addresses come from the store's preset locations (as the CloudTA
// GeoLocations route).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Server
{
    public class Outside
    {
        readonly Store S;
        readonly CloudTa _ta;
        readonly HashSet<string> _faceIds = new HashSet<string>();

        public Outside(Store store)
        {
            S = store;
            _ta = new CloudTa(store);
        }

        public List<Route> Routes() => new List<Route>
        {
            new Route("POST", "face/v1.0/detect", Detect),
            new Route("POST", "face/v1.0/verify", Verify),
            new Route("GET", "maps/api/geocode/json", Geocode),
            new Route("GET", "maps/api/timezone/json", TimeZone),
        };

        static Resp FaceError(int http, string code, string message) => Resp.Json(new { error = new { code, message } }, http);

        Resp Detect(Req req)
        {
            // The image comes as application/octet-stream; the listener hands it over as text, so
            // the face id is derived from those characters. An image under 100 bytes holds no face.
            if (string.IsNullOrEmpty(req.Body)) return FaceError(400, "InvalidImageSize", "Image is empty.");
            if (req.Body.Length < 100) return Resp.Json(new object[0]);
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(req.Body));
            var faceId = new Guid(hash.Take(16).ToArray()).ToString();
            _faceIds.Add(faceId);
            return Resp.Json(new[]
            {
                new
                {
                    faceId,
                    faceRectangle = new { top = 80, left = 60, width = 200, height = 200 },
                    faceAttributes = new
                    {
                        headPose = new { pitch = 0.0, roll = 0.0, yaw = 0.0 },
                        glasses = "NoGlasses",
                        exposure = new { exposureLevel = "goodExposure", value = 0.5 },
                        noise = new { noiseLevel = "low", value = 0.1 }
                    }
                }
            });
        }

        /// <summary>Two faces match when both were detected here; a face matches a person (an
        /// employee id) when that employee has a profile picture.</summary>
        Resp Verify(Req req)
        {
            var body = req.Json as JObject ?? new JObject();
            var faceId = (string)body["faceId"] ?? (string)body["faceId1"];
            if (faceId == null || !_faceIds.Contains(faceId)) return FaceError(404, "FaceNotFound", "Face is not found.");
            if (body["faceId2"] != null)
            {
                if (!_faceIds.Contains((string)body["faceId2"])) return FaceError(404, "FaceNotFound", "Face is not found.");
                return Resp.Json(new { isIdentical = true, confidence = 0.9 });
            }
            var person = S.Employee((string)body["personId"]);
            if (person == null) return FaceError(404, "PersonNotFound", "Person is not found.");
            var has = !string.IsNullOrEmpty(person.picture);
            return Resp.Json(new { isIdentical = has, confidence = has ? 0.9 : 0.1 });
        }

        static (double lat, double lng) LatLng(string s)
        {
            var parts = (s ?? "").Split(',');
            return (double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
        }

        Resp Geocode(Req req)
        {
            var (lat, lng) = LatLng(req.Q("latlng"));
            var results = _ta.Geocode(lat, lng).Select(l => new
            {
                formatted_address = l.location,
                geometry = new { location = new { lat = l.latitude, lng = l.longitude } },
                address_components = new[] { new { long_name = S.company.country, short_name = S.company.countryCode, types = new[] { "country" } } },
                types = new[] { "street_address" }
            });
            return Resp.Json(new { results, status = "OK" });
        }

        Resp TimeZone(Req req)
        {
            LatLng(req.Q("location"));
            return Resp.Json(new
            {
                dstOffset = 0,
                rawOffset = S.company.offsetMinutes * 60,
                status = "OK",
                timeZoneId = S.company.timezoneId,
                timeZoneName = S.company.timezoneName
            });
        }
    }
}
