/*
 * Profile page setting for whether the user may change their picture.
 */
namespace CloudTAAPIv4.Models
{
    public class ProfilePageData
    {
        public bool AllowPictureChanging { get; set; }
    }
}
