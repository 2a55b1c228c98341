using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CloudTAAPIv4.Constant;
using CloudTAAPIv4.Models;
using MobileTAv4.Models;
using MobileTAv4.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;
using PluginPermission = Plugin.Permissions.Abstractions.Permission;
using PluginPermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;

namespace MobileTAv4.Helpers
{
    /// <summary>
    /// Shared helpers of the pages: date, time, number and name formatting, images, permissions,
    /// photos and files.
    /// Dates are written dd/MM/yyyy and times HH:mm in the Gregorian calendar (en-US), whatever
    /// the device culture; server date strings are read in the forms the servers send
    /// (yyyyMMdd, yyyyMMddHHmmss, yyyy-MM-dd, ISO 8601).
    /// </summary>
    public static class Utility
    {
        static readonly CultureInfo En = new CultureInfo("en-US");

        static readonly string[] ServerFormats =
        {
            "yyyyMMddHHmmss", "yyyyMMddHHmm", "yyyyMMdd", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm",
            "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.fff", "yyyy-MM-ddTHH:mm:ssK", "yyyy-MM-ddTHH:mm:ss.fffK",
            "yyyy-MM-dd", "dd/MM/yyyy HH:mm:ss", "dd/MM/yyyy HH:mm", "dd/MM/yyyy"
        };

        static readonly string[] TimeFormats = { "HHmmss", "HHmm", "HH:mm:ss", "HH:mm", "H:mm" };

        static bool IsThai(string lang) => !string.IsNullOrEmpty(lang) && lang.StartsWith("th", StringComparison.InvariantCultureIgnoreCase);

        /// <summary>
        /// A server date string, or null when it cannot be read.
        /// </summary>
        static DateTime? ParseServerDateTime(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            text = text.Trim();
            if (DateTime.TryParseExact(text, ServerFormats, En, DateTimeStyles.None, out var exact)) return exact;
            if (DateTime.TryParse(text, En, DateTimeStyles.None, out var parsed)) return parsed;
            return null;
        }

        #region Dates and times

        public static string ToDateFormat(this DateTime date, string format = null)
        {
            return date.ToString(string.IsNullOrEmpty(format) ? "dd/MM/yyyy" : format, En);
        }

        /// <summary>
        /// A server date string shown as a date; text that is no date is returned as it is.
        /// </summary>
        public static string ToDateFormat(this string date, string format = null)
        {
            var parsed = ParseServerDateTime(date);
            return parsed.HasValue ? ToDateFormat(parsed.Value, format) : date;
        }

        /// <summary>
        /// Empty format gives dd/MM/yyyy HH:mm; standard formats such as "g" follow the app
        /// language.
        /// </summary>
        public static string ToDateTimeFormat(this DateTime dateTime, string format = null)
        {
            if (string.IsNullOrEmpty(format))
                return dateTime.ToString("dd/MM/yyyy HH:mm", En);
            if (format.Length == 1)
                return dateTime.ToString(format, IsThai(App.GetLang()) ? new CultureInfo("th-TH") : En);
            return dateTime.ToString(format, En);
        }

        /// <summary>
        /// A server date-time string shown as dd/MM/yyyy HH:mm, with seconds when asked; text
        /// that is no date is returned as it is.
        /// </summary>
        public static string ToDateTimeFormat(this string dateTime, bool withSeconds = false)
        {
            var parsed = ParseServerDateTime(dateTime);
            return parsed.HasValue ? parsed.Value.ToString(withSeconds ? "dd/MM/yyyy HH:mm:ss" : "dd/MM/yyyy HH:mm", En) : dateTime;
        }

        /// <summary>
        /// A server time ("0830", "083000", "08:30") or date-time string shown in the format.
        /// </summary>
        public static string ToTimeFormat(this string time, string format = "HH:mm")
        {
            if (string.IsNullOrWhiteSpace(time)) return time;
            if (DateTime.TryParseExact(time.Trim(), TimeFormats, En, DateTimeStyles.None, out var t))
                return t.ToString(format, En);
            var parsed = ParseServerDateTime(time);
            return parsed.HasValue ? parsed.Value.ToString(format, En) : time;
        }

        public static string ToTimeFormat(DateTime time, string format = "HH:mm")
        {
            return time.ToString(format, En);
        }

        /// <summary>
        /// A server date-time string in the form the server takes back, yyyyMMddHHmmss.
        /// </summary>
        public static string ToServerDateTimeToServerDateTimeFormat(string dateTime)
        {
            var parsed = ParseServerDateTime(dateTime);
            return parsed.HasValue ? parsed.Value.ToString("yyyyMMddHHmmss", En) : dateTime;
        }

        public static string GetCurrentTimeZone()
        {
            return TimeZoneInfo.Local.Id;
        }

        static CultureInfo NamesCulture(string lang) => IsThai(lang) ? new CultureInfo("th-TH") : En;

        public static string GetStringMonthName(int month, string lang)
        {
            return NamesCulture(lang).DateTimeFormat.GetMonthName(month);
        }

        public static string GetStringMonthShortName(int month, string lang)
        {
            return NamesCulture(lang).DateTimeFormat.GetAbbreviatedMonthName(month);
        }

        public static string[] GetMonthNamesArray(string lang)
        {
            return Enumerable.Range(1, 12).Select(m => GetStringMonthName(m, lang)).ToArray();
        }

        /// <summary>
        /// The short day names from Sunday to Saturday.
        /// </summary>
        public static string[] GetDayOfWeekNamesArray(string lang)
        {
            var names = NamesCulture(lang).DateTimeFormat.AbbreviatedDayNames;
            return names.Take(7).ToArray();
        }

        /// <summary>
        /// The Thai short day name, e.g. "จ." for Monday.
        /// </summary>
        public static string GetStringDayShortNameTH(DayOfWeek day)
        {
            return new CultureInfo("th-TH").DateTimeFormat.GetAbbreviatedDayName(day);
        }

        /// <summary>
        /// The hours 0 to 23 in the given steps, shown as two digits.
        /// </summary>
        public static List<TimeItem> GetHoursInterval(int step)
        {
            step = Math.Max(1, step);
            return Enumerable.Range(0, 24).Where(h => h % step == 0).Select(h => new TimeItem(h, h.ToString("00"))).ToList();
        }

        /// <summary>
        /// The minutes 0 to 59 in the given steps, shown as two digits.
        /// </summary>
        public static List<TimeItem> GetMinsInterval(int step)
        {
            step = Math.Max(1, step);
            return Enumerable.Range(0, 60).Where(m => m % step == 0).Select(m => new TimeItem(m, m.ToString("00"))).ToList();
        }

        #endregion

        #region Names, numbers and texts

        /// <summary>
        /// The local name for a Thai UI when there is one, else the name.
        /// </summary>
        public static string FormatAndLocalizeEmployeeName(string name, string localName, string lang)
        {
            return IsThai(lang) && !string.IsNullOrWhiteSpace(localName) ? localName : name;
        }

        /// <summary>
        /// "First Last", or the local first and last name for a Thai UI when there is one.
        /// </summary>
        public static string FormatAndLocalizeEmployeeName(string firstName, string lastName, string localFirstName, string localLastName, string lang)
        {
            var name = $"{firstName} {lastName}".Trim();
            var localName = $"{localFirstName} {localLastName}".Trim();
            return FormatAndLocalizeEmployeeName(name, localName, lang);
        }

        /// <summary>
        /// A number with thousands separators and at most the given decimals, e.g. "1234.5" gives
        /// "1,234.5" and "0" stays "0"; text that is no number is returned as it is.
        /// </summary>
        public static string NurmericToCurrencyFormat(string value, int decimals)
        {
            if (decimal.TryParse(value?.Replace(",", ""), NumberStyles.Number, En, out var number))
                return number.ToString("#,##0." + new string('#', Math.Max(0, decimals)), En).TrimEnd('.');
            return value;
        }

        /// <summary>
        /// Where value stands between min and max, in percent (0 when the range is empty).
        /// </summary>
        public static decimal CalculatePercentWithMinMax(decimal min, decimal max, decimal value)
        {
            if (max - min == 0) return 0;
            return (value - min) * 100m / (max - min);
        }

        /// <summary>
        /// A clocking type (number or name, e.g. "12", "GPS") as its display
        /// word; an unknown type is shown as it is.
        /// </summary>
        public static string GetDisplayDeviceClockingType(string clockingType)
        {
            if (string.IsNullOrWhiteSpace(clockingType)) return string.Empty;
            if (!Enum.TryParse(clockingType.Trim(), true, out ClockingTypes type) || !Enum.IsDefined(typeof(ClockingTypes), type))
                return clockingType;
            switch (type)
            {
                case ClockingTypes.Password: return AppResource.Password;
                case ClockingTypes.Card: return AppResource.Card;
                case ClockingTypes.GPS: return AppResource.GPS;
                case ClockingTypes.BLE: return AppResource.BLE;
                case ClockingTypes.Wifi: return AppResource.WiFi;
                case ClockingTypes.Face: return AppResource.Face;
                case ClockingTypes.QRCode: return AppResource.QRCode;
                default:
                    return (int)type <= (int)ClockingTypes.Finger9 ? AppResource.Fingerprint : type.ToString();
            }
        }

        /// <summary>
        /// Remaining against quota as days, hours and minutes, e.g. "3 Days 4 Hours / 10 Days".
        /// Without a usage the whole quota remains. shortUnits writes d/h/m abbreviations.
        /// </summary>
        public static string GetUsageValueDescription(this UsagesViewModel usage, int quotaDays, int quotaHours, int quotaMinutes, bool shortUnits)
        {
            var remain = usage == null
                ? DurationText(quotaDays, quotaHours, quotaMinutes, shortUnits)
                : DurationText(usage.remainDays, usage.remainHours, usage.remainMinutes, shortUnits);
            return $"{remain} / {DurationText(quotaDays, quotaHours, quotaMinutes, shortUnits)}";
        }

        /// <summary>
        /// Remaining against quota in days with decimals, e.g. "2.5 / 10 Days".
        /// </summary>
        public static string GetUsageValueDescriptionInDecimalDayFormat(this UsagesViewModel usage, double quotaDecimalDays, bool shortUnits)
        {
            var remain = usage == null ? quotaDecimalDays : usage.remainDecimalDays;
            var unit = shortUnits ? AppResource.DayAbbv : AppResource.Days;
            return $"{remain.ToString("0.##", En)} / {quotaDecimalDays.ToString("0.##", En)} {unit}";
        }

        static string DurationText(int days, int hours, int minutes, bool shortUnits)
        {
            var parts = new List<string>();
            if (days != 0) parts.Add($"{days} {(shortUnits ? AppResource.DayAbbv : AppResource.Days)}");
            if (hours != 0) parts.Add($"{hours} {(shortUnits ? AppResource.HourAbbv : AppResource.Hours)}");
            if (minutes != 0) parts.Add($"{minutes} {(shortUnits ? AppResource.MinuteAbbv : AppResource.Minutes)}");
            return parts.Count == 0 ? $"0 {(shortUnits ? AppResource.DayAbbv : AppResource.Days)}" : string.Join(" ", parts);
        }

        /// <summary>
        /// Drops target="_blank" from links, so they open inside the page's web view.
        /// </summary>
        public static string RemoveTargetBlankFromHtml(string html)
        {
            return html == null ? null : Regex.Replace(html, "\\s*target\\s*=\\s*[\"']_blank[\"']", string.Empty, RegexOptions.IgnoreCase);
        }

        public static List<LangItem> GetAppLanguages()
        {
            return new List<LangItem>
            {
                new LangItem { LangCode = "th-TH", Locale = "th-TH", LangText = "ไทย" },
                new LangItem { LangCode = "en-US", Locale = "en-US", LangText = "English" }
            };
        }

        #endregion

        #region QR code content

        // The QR content is sealed with AES; the reading side holds the same passphrase.
        const string QRPassphrase = "MobileTAv4.QR";

        static Aes QRCipher()
        {
            var aes = Aes.Create();
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(QRPassphrase));
                aes.Key = hash;
                aes.IV = hash.Take(16).ToArray();
            }
            return aes;
        }

        public static string EncryptData(string text)
        {
            using (var aes = QRCipher())
            using (var enc = aes.CreateEncryptor())
            {
                var bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
                return Convert.ToBase64String(enc.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        /// <summary>
        /// The text sealed by EncryptData; empty when the data cannot be opened.
        /// </summary>
        public static string DecryptData(string data)
        {
            try
            {
                using (var aes = QRCipher())
                using (var dec = aes.CreateDecryptor())
                {
                    var bytes = Convert.FromBase64String(data);
                    return Encoding.UTF8.GetString(dec.TransformFinalBlock(bytes, 0, bytes.Length));
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        #endregion

        #region Colours, sizes and images

        public static Color StringToColor(string hex, string defaultHex)
        {
            try
            {
                return string.IsNullOrWhiteSpace(hex) ? Color.FromHex(defaultHex) : Color.FromHex(hex);
            }
            catch
            {
                return Color.FromHex(defaultHex);
            }
        }

        /// <summary>
        /// "#RRGGBB" of the colour.
        /// </summary>
        public static string ColorToHexString(Color color)
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}", (int)Math.Round(color.R * 255), (int)Math.Round(color.G * 255), (int)Math.Round(color.B * 255));
        }

        public static int PixelToDp(int pixel, double scale)
        {
            return scale <= 0 ? pixel : (int)(pixel / scale);
        }

        /// <summary>
        /// A base64 picture as an image; empty or unreadable text gives the default image (null
        /// when none is named). The bytes are decoded once, so the image can be drawn again
        /// without decoding (cache has no other effect).
        /// </summary>
        public static ImageSource ImageBase64toImageSource(this string base64, string defaultImage = null, bool cache = true)
        {
            if (!string.IsNullOrWhiteSpace(base64))
            {
                try
                {
                    var bytes = Convert.FromBase64String(base64);
                    return ImageSource.FromStream(() => new MemoryStream(bytes));
                }
                catch (FormatException)
                {
                }
            }
            return string.IsNullOrEmpty(defaultImage) ? null : ImageSource.FromFile(defaultImage);
        }

        /// <summary>
        /// Picture bytes as an image; no bytes give the default image.
        /// </summary>
        public static ImageSource ImageBase64toImageSource(this byte[] picture, string defaultImage = null)
        {
            if (picture != null && picture.Length > 0)
                return ImageSource.FromStream(() => new MemoryStream(picture));
            return string.IsNullOrEmpty(defaultImage) ? null : ImageSource.FromFile(defaultImage);
        }

        public static bool IsSupportedImageExtension(string extension)
        {
            var ext = (extension ?? string.Empty).Trim().TrimStart('.').ToLowerInvariant();
            return ext == "jpg" || ext == "jpeg" || ext == "png" || ext == "gif" || ext == "bmp";
        }

        #endregion

        #region Network and permissions

        /// <summary>
        /// Whether the device has internet access. Where the platform gives no answer it is taken
        /// as connected, so the server call itself reports a missing connection.
        /// </summary>
        public static bool IsNetworkEnable()
        {
            try
            {
                return Connectivity.NetworkAccess == NetworkAccess.Internet;
            }
            catch (NotImplementedInReferenceAssemblyException)
            {
                return true;
            }
        }

        /// <summary>
        /// Checks the permission and asks for it when it is not granted. Where Xamarin.Essentials
        /// has no platform part, the Plugin.Permissions state is used instead.
        /// </summary>
        public static async Task<PermissionStatus> CheckAndRequestPermissionAsync<T>(T permission) where T : Permissions.BasePermission
        {
            try
            {
                var status = await permission.CheckStatusAsync();
                if (status != PermissionStatus.Granted)
                    status = await MainThread.InvokeOnMainThreadAsync(() => permission.RequestAsync());
                return status;
            }
            catch (NotImplementedInReferenceAssemblyException)
            {
                var pluginPermission = ToPluginPermission(permission);
                var granted = await AllPermissionGrantedAsync(pluginPermission);
                return granted ? PermissionStatus.Granted : PermissionStatus.Denied;
            }
        }

        static PluginPermission ToPluginPermission(Permissions.BasePermission permission)
        {
            if (permission is Permissions.LocationWhenInUse || permission is Permissions.LocationAlways) return PluginPermission.Location;
            if (permission is Permissions.Camera) return PluginPermission.Camera;
            if (permission is Permissions.StorageRead || permission is Permissions.StorageWrite) return PluginPermission.Storage;
            return PluginPermission.Unknown;
        }

        /// <summary>
        /// True when every permission is granted already; nothing is asked.
        /// </summary>
        public static async Task<bool> CheckPermissionsAsync(params PluginPermission[] permissions)
        {
            foreach (var p in permissions)
            {
                if (await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(p) != PluginPermissionStatus.Granted)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Asks for the permissions; true when all are granted afterwards.
        /// </summary>
        public static async Task<bool> RequestPermissionsAsync(params PluginPermission[] permissions)
        {
            var result = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(permissions);
            return permissions.All(p => result.TryGetValue(p, out var s) && s == PluginPermissionStatus.Granted);
        }

        /// <summary>
        /// Asks only for the permissions not granted yet; true when all are granted.
        /// </summary>
        public static async Task<bool> AllPermissionGrantedAsync(params PluginPermission[] permissions)
        {
            var missing = new List<PluginPermission>();
            foreach (var p in permissions)
            {
                if (await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(p) != PluginPermissionStatus.Granted)
                    missing.Add(p);
            }
            return missing.Count == 0 || await RequestPermissionsAsync(missing.ToArray());
        }

        #endregion

        #region Photos and files

        /// <summary>
        /// Takes a photo with the camera, scaled so its longer side is at most maxSize (null keeps
        /// the size) and saved as JPEG at the quality. Cancel when the user backs out.
        /// </summary>
        public static async Task<FileResultData> TakePhotoAsync(string name, int? maxSize, int quality, bool saveToAlbum = false, Plugin.Media.Abstractions.CameraDevice camera = Plugin.Media.Abstractions.CameraDevice.Rear)
        {
            try
            {
                if (await CheckAndRequestPermissionAsync(new Permissions.Camera()) != PermissionStatus.Granted)
                    return new FileResultData { ResultType = FileResultType.Fail, ErrorMessage = AppResource.PermissionDenied };
                var photo = await MediaPicker.CapturePhotoAsync(new MediaPickerOptions { Title = name });
                return await ToPhotoResultAsync(photo, maxSize, quality);
            }
            catch (Exception ex)
            {
                return new FileResultData { ResultType = FileResultType.Fail, ErrorMessage = ex.Message };
            }
        }

        /// <summary>
        /// Picks a photo from the gallery, scaled and saved as TakePhotoAsync does.
        /// </summary>
        public static async Task<FileResultData> PickPhotoAsync(int? maxSize, int quality)
        {
            try
            {
                var photo = await MediaPicker.PickPhotoAsync();
                return await ToPhotoResultAsync(photo, maxSize, quality);
            }
            catch (Exception ex)
            {
                return new FileResultData { ResultType = FileResultType.Fail, ErrorMessage = ex.Message };
            }
        }

        static async Task<FileResultData> ToPhotoResultAsync(FileResult photo, int? maxSize, int quality)
        {
            if (photo == null)
                return new FileResultData { ResultType = FileResultType.Cancel };
            byte[] bytes;
            using (var stream = await photo.OpenReadAsync())
            using (var memory = new MemoryStream())
            {
                await stream.CopyToAsync(memory);
                bytes = memory.ToArray();
            }
            bytes = ResizeJpeg(bytes, maxSize, quality);
            return new FileResultData
            {
                ResultType = FileResultType.Success,
                Base64 = Convert.ToBase64String(bytes),
                FileName = Path.GetFileNameWithoutExtension(photo.FileName) + ".jpg",
                Extension = ".jpg",
                FileSize = bytes.Length
            };
        }

        static byte[] ResizeJpeg(byte[] bytes, int? maxSize, int quality)
        {
            using (var bitmap = SkiaSharp.SKBitmap.Decode(bytes))
            {
                if (bitmap == null) return bytes;
                var source = bitmap;
                SkiaSharp.SKBitmap scaled = null;
                var longer = Math.Max(bitmap.Width, bitmap.Height);
                if (maxSize.HasValue && maxSize.Value > 0 && longer > maxSize.Value)
                {
                    var ratio = (double)maxSize.Value / longer;
                    scaled = bitmap.Resize(new SkiaSharp.SKImageInfo((int)(bitmap.Width * ratio), (int)(bitmap.Height * ratio)), SkiaSharp.SKFilterQuality.High);
                    source = scaled ?? bitmap;
                }
                using (var image = SkiaSharp.SKImage.FromBitmap(source))
                using (var data = image.Encode(SkiaSharp.SKEncodedImageFormat.Jpeg, quality))
                {
                    scaled?.Dispose();
                    return data.ToArray();
                }
            }
        }

        /// <summary>
        /// Picks a PDF or image file. Cancel when the user backs out.
        /// </summary>
        public static async Task<FileResultData> PickFileAsync()
        {
            try
            {
                var file = await FilePicker.PickAsync();
                if (file == null)
                    return new FileResultData { ResultType = FileResultType.Cancel };
                byte[] bytes;
                using (var stream = await file.OpenReadAsync())
                using (var memory = new MemoryStream())
                {
                    await stream.CopyToAsync(memory);
                    bytes = memory.ToArray();
                }
                return new FileResultData
                {
                    ResultType = FileResultType.Success,
                    Base64 = Convert.ToBase64String(bytes),
                    FileName = file.FileName,
                    Extension = Path.GetExtension(file.FileName),
                    FileSize = bytes.Length
                };
            }
            catch (Exception ex)
            {
                return new FileResultData { ResultType = FileResultType.Fail, ErrorMessage = ex.Message };
            }
        }

        /// <summary>
        /// Writes the base64 file to the cache folder and opens it with the device's viewer.
        /// </summary>
        public static async Task<OpenFileResultData> OpenFileFromBase64Async(string fileName, string base64)
        {
            try
            {
                string folder;
                try
                {
                    folder = FileSystem.CacheDirectory;
                }
                catch (NotImplementedInReferenceAssemblyException)
                {
                    folder = Path.GetTempPath();
                }
                var path = Path.Combine(folder, Path.GetFileName(string.IsNullOrEmpty(fileName) ? "file" : fileName));
                File.WriteAllBytes(path, Convert.FromBase64String(base64));
                await Launcher.OpenAsync(new OpenFileRequest(Path.GetFileName(path), new ReadOnlyFile(path)));
                return new OpenFileResultData { Success = true };
            }
            catch (Exception ex)
            {
                return new OpenFileResultData { Success = false, ErrorMessage = ex.Message };
            }
        }

        /// <summary>
        /// Opens a base64 PDF; a failure is shown in an alert.
        /// </summary>
        public static async Task OpenPDFAsync(string base64)
        {
            var result = await OpenFileFromBase64Async("document.pdf", base64);
            if (!result.Success && Application.Current?.MainPage != null)
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, result.ErrorMessage, AppResource.Close);
        }

        #endregion
    }
}
