// Stands in for Android.Runtime and Android.Util of Mono.Android: the binding attributes 003 carries,
// ResourceIdManager, JavaCast, TypedValue units and the log.
using System;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }

    public static class ResourceIdManager
    {
        /// <summary>Resource ids are the constants compiled into the app; nothing to update.</summary>
        public static void UpdateIdValues()
        {
        }
    }

    public static class Extensions
    {
        public static TResult JavaCast<TResult>(this Java.Lang.Object instance) where TResult : class
            => (TResult)(object)instance;
    }
}

namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
    }

    /// <summary>Log lines go to standard error, as logcat would show them.</summary>
    public static class Log
    {
        public static int Error(string tag, string msg) => Write("E", tag, msg);

        public static int Info(string tag, string msg) => Write("I", tag, msg);

        static int Write(string level, string tag, string msg)
        {
            Console.Error.WriteLine($"{level}/{tag}: {msg}");
            return 0;
        }
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; }
        public int HeightPixels { get; set; }
        public int WidthPixels { get; set; }
        public float Xdpi { get; set; }
        public float Ydpi { get; set; }
    }
}
