using System;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// For use in dialog when clicking verify button  on admin panel
    /// </summary>
    public class DeviceVerifyModeViewDTO
    {
        /// <summary>
        /// Each row pairs a device type with one verify mode code in value. Because value is a
        /// byte, every code must lie between 0 and 255.
        /// </summary>
        public int deviceTypeId { get; set; }
        public string deviceTypeName { get; set; }

        /// <summary>
        /// TA device only means legacy devices that belongs to elatec , zktime and bio reader
        /// use this getting verify device mode
        /// 1	IN, 2	OUT, 11	FINGER, 12	ID_CARD, 13	PASSWORD, 14	FACE, 16	ManualReason,17	In/Out By State,18	Activity,19	CardPlusFinger,20	CardPlusPassword,21	CardPlusFacePlus,22	FingerPlusFace.
        /// only for update verifyMode
        /// </summary>
        public byte value { get; set; }
        public string description { get; set; }
        //audit information- no need to show
        public string createdUser { get; set; }
        public DateTimeOffset createdTime { get; set; }
        public string updatedUser { get; set; }
        public DateTimeOffset updatedTime { get; set; }
    }
}
