/*
 * Init constructs a Calendar from XamCal.Abstractions, then discards it unused.
 */
using XamCal.Abstractions;

namespace XamCal.Android
{
    public static class XamCalRenderer
    {
        public static void Init()
        {
            var abstractClassObject = new Calendar();
        }
    }
}
