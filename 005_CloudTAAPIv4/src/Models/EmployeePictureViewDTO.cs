/*
 * Stored picture data for one employee as byte arrays: the full image, its thumbnail and a cropped
 * version. It also holds the crop rectangle and audit fields, whose names start with capitals,
 * unlike most DTOs here.
 */
using System;

namespace CloudTAAPIv4.Models
{
    public class EmployeePictureViewDTO
    {
        public string employeeId { get; set; }
        public byte[] picture { get; set; }
        public byte[] thumbnail { get; set; }
        public byte[] croppedPicture { get; set; }
        public int? x { get; set; }
        public int? y { get; set; }
        public int? width { get; set; }
        public int? height { get; set; }

        public string CreatedUser { get; set; }
        public DateTimeOffset CreatedTime { get; set; }
        public string UpdatedUser { get; set; }
        public DateTimeOffset UpdatedTime { get; set; }
    }
}
