using System;
using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// Everything the GPS clocking screen loads at once: server time, locations, face check and
    /// image settings.
    /// </summary>
    public class GPSClockingPageData
    {
        /// <summary>
        /// UTC Time ปัจจุบัน ณ Server
        /// </summary>
        public DateTime UtcTime { get; set; }
        /// <summary>
        /// Local Time ปัจจุบัน ณ Server
        /// </summary>
        public DateTime LocalTime { get; set; }
        /// <summary>
        /// Preset Location
        /// </summary>
        public List<EmployeePresetLocationViewDTO> PresetLocations { get; set; }
        /// <summary>
        /// เปิดใช้งาน Face Verify หรือไม่
        /// </summary>
        public bool UseFaceVerify { get; set; }
        /// <summary>
        /// ต้องการ GPS Picture หรือไม่
        /// </summary>
        public bool RequireGPSPicture { get; set; }
        /// <summary>
        /// เปิดใช้งาน Project หรือไม่
        /// </summary>
        public bool UseProject { get; set; }

        /// <summary>
        /// Match threshold passed to the face check on the device.
        /// </summary>
        public int FaceVerifyThreshold { get; set; }

        /// <summary>
        /// Only Preset Location
        /// </summary>
        public bool OnlyPresetLocation { get; set; }
        /// <summary>
        /// AllowWorkFromHome
        /// </summary>
        public bool AllowWorkFromHome { get; set; }


        /// <summary>
        /// Whether clocking is allowed at on-site work locations.
        /// </summary>
        public bool AllowOnsiteClocking { get; set; }
        /// <summary>
        /// Time เลิกงาน
        /// </summary>
        public DateTime? EndWorkingTime { get; set; }

        /// <summary>
        /// รับอูณหภูมิ กรณีเลิกงานหรือไม่
        /// </summary>
        public bool InputClockingTemperature { get; set; }
        /// <summary>
        /// Azure face service endpoints and keys sent to the device, so this payload should be sent
        /// only to the user it belongs to.
        /// </summary>
        public List<AzureEndpointAndKeyData> AzureEndPointAndKeys { get; set; }
        /// <summary>
        /// PersonId
        /// </summary>
        public string PersonId { get; set; }
        /// <summary>
        /// Picks which face check the device uses; the settings objects below hold each one's
        /// limits.
        /// </summary>
        public int FaceVerificationMode { get; set; }
        /// <summary>
        /// Set to an object by default, so clients get default limits even if the server leaves it
        /// unset.
        /// </summary>
        public LuxandFaceAPISettings LuxandFaceAPISettings { get; set; } = new LuxandFaceAPISettings();
        /// <summary>
        /// Unlike the Luxand settings this has no default and may be null.
        /// </summary>
        public FaceAPISettings FaceAPISettings { get; set; }
        public bool EnableLivenessDetection { get; set; }

        /// <summary>
        /// Set to an object by default so the image limits below always come through.
        /// </summary>
        public ClockingImageSetting ImageSetting { get; set; } = new ClockingImageSetting();

        /// <summary>
        /// Other URL for looking up geolocation.
        /// </summary>
        public string AlterUrlForGetGeolocation { get; set; }
    }
}
