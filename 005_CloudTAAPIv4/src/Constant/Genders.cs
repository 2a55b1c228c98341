/*
 * Numbers genders implicitly, so Unspecify is 0 and the default.
 */
namespace CloudTAAPIv4.Constant
{
    public enum Genders
    {
        Unspecify,
        Male,
        Female
    }
}
