namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// To keep the same device, send the same value in oldDeviceId and currentDeviceId. The summary
    /// on oldDeviceId says this in Thai.
    /// </summary>
    public class UserDeviceUpdateDTO
    {
        /// <summary>
        /// ถ้าต้องการ device Id เดิม ให้ส่ง old device Id และ current device Id เป็นค่าเดียวกัน
        /// </summary>
        public string oldDeviceId { get; set; }

        /// <summary>
        /// Current device Id
        /// </summary>
        public string currentDeviceId { get; set; }

        /// <summary>
        /// Free text here, not the DevicePlatform enum, so no value check happens on binding.
        /// </summary>
        public string platform { get; set; }
        public string version { get; set; }

        /// <summary>
        /// "Device: Huawei Y7 2018;  OS: Android 8.1"
        /// </summary>
        public string deviceSpecs { get; set; }

        public string notificationToken { get; set; }

        /// <summary>
        /// "x.x.x.x"
        /// </summary>
        public string appversion { get; set; }
    }

    public class DeviceSuspendDTO
    {
        public string deviceId { get; set; }
    }
}
