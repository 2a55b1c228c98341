/*
 * Holds role names as string constants; Admin holds Administrator, and HrStaff holds a value with
 * a space.
 */
namespace CloudTAAPIv4.Constant
{

    public static class UserRoles
    {
        public const string System = "System";
        public const string Admin = "Administrator";
        public const string HrStaff = "HR Staff";
        public const string User = "User";
        public const string Manager = "Manager";
    }
}
