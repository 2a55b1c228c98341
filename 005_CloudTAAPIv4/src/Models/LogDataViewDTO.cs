/*
 * Holds a log record's picture as raw bytes, keyed by its log id.
 */
namespace CloudTAAPIv4.Models
{
    class LogDataDTO
    {
    }
    public class LogDataPictureViewDTO
    {
        public int logId { get; set; }
        public byte[] picture { get; set; }
    }
}
