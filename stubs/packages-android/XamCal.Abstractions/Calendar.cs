// Stand-in for XamCal.Abstractions (not served here): the Calendar class that XamCalRenderer.Init
// creates so the shared calendar code is kept. Nothing else of it is called.
namespace XamCal.Abstractions
{
    public class Calendar
    {
    }
}
