/*
 * Numbers privileges implicitly: User is 0 and the default, Admin is 1.
 */
namespace CloudTAAPIv4.Constant
{
    public enum Privilege
    {
        User,
        Admin
    }
}
