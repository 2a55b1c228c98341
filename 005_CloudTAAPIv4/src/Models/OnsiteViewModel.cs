/*
 * Declares an empty class with no members, so it carries no data.
 */
using CloudTAAPIv4.Constant;

namespace CloudTAAPIv4.Models
{
    public class OnsiteViewModel
    {
    }
}
