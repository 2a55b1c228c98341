using System;
using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// What the device clocking screen loads; it matches the GPS page, but with devices in place of
    /// locations.
    /// </summary>
    public class DeviceClockingPageData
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
        /// Devices
        /// </summary>
        public List<EmployeeDeviceViewDTO> Devices { get; set; }        /// <summary>
        /// เปิดใช้งาน Face Verify หรือไม่
        /// </summary>
        public bool UseFaceVerify { get; set; }
        /// <summary>
        /// ต้องการ GPS Picture หรือไม่
        /// </summary>
        public bool RequirePicture { get; set; }
        /// <summary>
        /// เปิดใช้งาน Project หรือไม่
        /// </summary>
        public bool UseProject { get; set; }

        /// <summary>
        /// รับอูณหภูมิ กรณีเลิกงาน หรือไม่
        /// </summary>
        public bool InputClockingTemperature { get; set; }
        /// <summary>
        /// Match threshold for the face check on the device.
        /// </summary>
        public int FaceVerifyThreshold { get; set; }

        /// <summary>
        /// Azure face service endpoints and keys sent to the device.
        /// </summary>
        public List<AzureEndpointAndKeyData> AzureEndPointAndKeys { get; set; }

        /// <summary>
        /// Person id used by the face service for this employee.
        /// </summary>
        public string PersonId { get; set; }

        /// <summary>
        /// ระดับการยืนยัน สำหรับ Mobile
        /// Azure FaceApi Reg ,LuxandFaceApi 
        /// </summary>
       public int FaceVerificationMode { get; set; }
        /// <summary>
        /// Set to an object by default, so the Luxand limits are never null.
        /// </summary>
        public LuxandFaceAPISettings LuxandFaceAPISettings { get; set; } = new LuxandFaceAPISettings();

        /// <summary>
        /// APISetting for Office API
        /// </summary>
        public FaceAPISettings FaceAPISettings { get; set; }
        /// <summary>
        /// Whether the liveness check is switched on.
        /// </summary>
        public bool EnableLivenessDetection { get; set; }
        /// <summary>
        /// Set to an object by default so the image limits are always sent.
        /// </summary>
        public ClockingImageSetting ImageSetting { get; set; } = new ClockingImageSetting();
    }
    /// <summary>
    /// Settings for the face API at baseURI.
    /// </summary>
    public class FaceAPISettings
    {
        /// <summary>
        /// acceptedDistance is the largest match distance still accepted.
        /// </summary>
        public string baseURI { get; set; }
        public double acceptedDistance { get; set; }

        /// <summary>
        /// บังคับทำงาน detect ท้องถิ้น เท่านั้น
        /// ไม่ใช้การประเมิน ฺBase Quality ของ ภาพ
        /// </summary>
        public bool detectWithoutIO { get; set; }
    }

    /// <summary>
    /// Image limits with defaults of quality 70 and size 480, for clocking images and verify images
    /// alike.
    /// </summary>
    public class ClockingImageSetting
    {
       

        /// <summary>
        /// Quality on the usual 0 to 100 scale of image encoders.
        /// </summary>
        public int ClockingImageQuality { get; set; } = 70;
        public int ClockingImageSize { get; set; } = 480;
        public int VerifyImageQuality { get; set; } = 70;
        public int VerifyImageSize { get; set; } = 480;
    }

    /// <summary>
    /// Luxand limits as ratios between 0 and 1.
    /// </summary>
    public class LuxandFaceAPISettings
    {
        /// <summary>
        /// Liveness must reach 0.7 and similarity 0.95.
        /// </summary>
        public double LivenessThresold { get; set; } = 0.7;
        public double SimilarThresold { get; set; } = 0.95;

        /// <summary>
        /// The face must span 0.5 to 0.8 of the image width, e.g. 240 to 384 px in a 480 px frame.
        /// </summary>
        public double FaceWidthRatioMin { get; set; } = 0.5;
        public double FaceWidthRatioMax { get; set; } = 0.8;

        /// <summary>
        /// Largest offset of the face centre, as a share of the frame, e.g. 48 px in a 480 px
        /// frame.
        /// </summary>
        public double FaceCenterOffsetRatio { get; set; } = 0.1;
    }
}
