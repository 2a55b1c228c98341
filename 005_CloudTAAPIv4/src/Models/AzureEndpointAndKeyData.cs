namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// ใช้สำหรับ เก็ข้อมูล Endpoint และ Key ของ Azure FaceGroup / PersonGroup
    /// </summary>
    public class AzureEndpointAndKeyData
    {
        /// <summary>
        /// API Url Endpoint
        /// </summary>
        public string UriBase { get; set; }
        /// <summary>
        /// Subscription Key
        /// </summary>
        public string SubscriptionKey { get; set; }
        /// <summary>
        /// isGroup
        /// กรณี ต้องการ ใช้งาน Azure Detect Persons & Group 
        /// IsGroup =false
        /// isGroup=true  ไม่สามารถ ใช้งาน Azure Person & Detect ได้
        /// </summary>
        public bool IsGroup { get; set; }

        /// <summary>
        /// Model ML In Azure 
        /// IsGroup=false
        /// มีการกำหนด Person ใน Group
        /// IsGroup=true 
        /// ไม่ กำหนด Person ใน Group
        /// แต่สามารถ ตรวจสอบ การตั้งชื่อ หน้าได้
        /// </summary>
        public string RecognitionModel { get; set; }
    }
}
