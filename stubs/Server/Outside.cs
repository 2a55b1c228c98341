// Stand-in for the two outside services the app calls directly: Azure Face (detect, verify), under
// /face/v1.0/, and Google Maps geocoding and time zone, under /maps/api/. Answers are computed from
// the request: detect decodes the picture (SkiaSharp) and finds a face where it is not one flat
// colour, verify finds two faces (or a face and the employee's profile picture) identical only when
// they are the same image, and addresses come from the store's preset locations (as the CloudTA
// GeoLocations route).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using SkiaSharp;

namespace Server
{
    public class Outside
    {
        readonly Store S;
        readonly CloudTa _ta;
        /// <summary>The detected faces: face id to the print of its picture.</summary>
        readonly Dictionary<string, byte[]> _faces = new Dictionary<string, byte[]>();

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
            // The image comes as application/octet-stream; the face id is derived from its bytes.
            if (req.Bytes == null || req.Bytes.Length == 0) return FaceError(400, "InvalidImageSize", "Image is empty.");
            var face = Face(req.Bytes);
            if (face == null) return Resp.Json(new object[0]);
            var faceId = new Guid(SHA256.HashData(req.Bytes).Take(16).ToArray()).ToString();
            _faces[faceId] = face.Value.print;
            var box = face.Value.box;
            return Resp.Json(new[]
            {
                new
                {
                    faceId,
                    faceRectangle = new { top = box.Top, left = box.Left, width = box.Width, height = box.Height },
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

        /// <summary>A face (faceId or faceId1) is compared with another detected face (faceId2) or
        /// with the profile picture of a person (an employee id); the confidence falls from 1 for
        /// the same image to 0, and 0.5 or more is identical.</summary>
        Resp Verify(Req req)
        {
            var body = req.Json as JObject ?? new JObject();
            var faceId = (string)body["faceId"] ?? (string)body["faceId1"];
            if (faceId == null || !_faces.ContainsKey(faceId)) return FaceError(404, "FaceNotFound", "Face is not found.");
            byte[] other;
            if (body["faceId2"] != null)
            {
                if (!_faces.TryGetValue((string)body["faceId2"], out other)) return FaceError(404, "FaceNotFound", "Face is not found.");
            }
            else
            {
                var person = S.Employee((string)body["personId"]);
                if (person == null) return FaceError(404, "PersonNotFound", "Person is not found.");
                other = string.IsNullOrEmpty(person.picture) ? null : Face(Convert.FromBase64String(person.picture))?.print;
            }
            var confidence = other == null ? 0 : Math.Max(0, 1 - 8 * _faces[faceId].Zip(other, (a, b) => Math.Abs(a - b)).Average() / 255);
            return Resp.Json(new { isIdentical = confidence >= 0.5, confidence });
        }

        /// <summary>The face in a picture: the box of the pixels that differ from its top-left
        /// colour, and its print (the picture shrunk to 16 x 16 grey levels, so the same image sent
        /// again at another size or quality gives nearly the same print). Null where the picture
        /// does not decode or is one flat colour.</summary>
        static (SKRectI box, byte[] print)? Face(byte[] image)
        {
            using (var codec = SKCodec.Create(new System.IO.MemoryStream(image)))
            using (var bitmap = codec == null ? null : SKBitmap.Decode(codec))
            {
                if (bitmap == null) return null;
                var pixels = bitmap.Pixels;
                var corner = pixels[0];
                int left = bitmap.Width, top = bitmap.Height, right = -1, bottom = -1;
                for (var y = 0; y < bitmap.Height; y++)
                    for (var x = 0; x < bitmap.Width; x++)
                    {
                        var p = pixels[y * bitmap.Width + x];
                        if (Math.Abs(p.Red - corner.Red) + Math.Abs(p.Green - corner.Green) + Math.Abs(p.Blue - corner.Blue) <= 24) continue;
                        left = Math.Min(left, x); top = Math.Min(top, y); right = Math.Max(right, x); bottom = Math.Max(bottom, y);
                    }
                if (right < 0) return null;
                using (var small = bitmap.Resize(new SKImageInfo(16, 16), SKFilterQuality.Medium))
                    return (new SKRectI(left, top, right + 1, bottom + 1), small.Pixels.Select(p => (byte)((p.Red + p.Green + p.Blue) / 3)).ToArray());
            }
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
