/*
 * Plain holder for an application version and a build number, both kept as strings.
 */
namespace MobileTAv4.Models
{
    public class ApplicationInfo
    {
        public string AppVersion { get; set; }
        public string BuildNo { get; set; }
    }
}
