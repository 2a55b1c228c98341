// Stands in for the Java binding types of Mono.Android that 003 calls: Java.Lang.Object (the base of
// every Android object and listener), Runtime (heap figures), RuntimeException, FileNotFoundException,
// Java.Util.Locale, Java.IO.File and Java.IO.FileDescriptor.
namespace Java.Lang
{
    public class RuntimeException : global::System.Exception
    {
        public RuntimeException(string message) : base(message)
        {
        }
    }

    /// <summary>The app's heap: what the runtime has taken, and a 512 MB limit as on a phone.</summary>
    public sealed class Runtime : Object
    {
        static readonly Runtime Instance = new Runtime();

        public static Runtime GetRuntime() => Instance;

        public long MaxMemory() => 512L * 1024 * 1024;

        public long TotalMemory() => global::System.Math.Max(global::System.Environment.WorkingSet, global::System.GC.GetTotalMemory(false));

        public long FreeMemory() => TotalMemory() - global::System.GC.GetTotalMemory(false);
    }

    public class Object : global::System.IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}

namespace Java.Util
{
    public sealed class Locale : Java.Lang.Object
    {
        public Locale(string language)
        {
            Language = language;
        }

        public string Language { get; }

        public static Locale Default { get; set; } = new Locale("en");

        public override string ToString() => Language;
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            AbsolutePath = path;
        }

        public string AbsolutePath { get; }

        public override string ToString() => AbsolutePath;
    }

    public class FileNotFoundException : global::System.IO.IOException
    {
        public FileNotFoundException(string message) : base(message)
        {
        }
    }

    /// <summary>An open file: here the path of the file it reads.</summary>
    public sealed class FileDescriptor : Java.Lang.Object
    {
        public FileDescriptor(string path)
        {
            Path = path;
        }

        internal string Path { get; }
    }
}
