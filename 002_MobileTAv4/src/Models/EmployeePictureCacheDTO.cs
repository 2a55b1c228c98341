/*
 * Caches an employee's thumbnail, full and cropped picture bytes, with optional update times for
 * the full picture and the thumbnail.
 */
using System;
namespace MobileTAv4.Models
{
    public class EmployeePictureCacheDTO
    {
        public byte[] Thumbnail { get; set; }
        public byte[] FullPicture { get; set; }
        public byte[] CroppedPicture { get; set; }
        public Nullable<DateTimeOffset> UpdateTimeFullpicture { get; set; }
        public Nullable<DateTimeOffset> UpdateTimeThumbnail { get; set; }
    }
}
