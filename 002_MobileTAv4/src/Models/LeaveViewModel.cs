/*
 * Declares an internal leave model class that has no members.
 */
namespace MobileTAv4.Models
{
    class LeaveViewModel
    {
    }
}
