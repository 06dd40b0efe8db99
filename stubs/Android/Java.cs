// Stand-in for the Java interop base types of Mono.Android (Java.Lang, Java.IO) that the app uses.
namespace Java.Lang
{
    public class Object : System.IDisposable
    {
        public void Dispose() { }
        public static implicit operator Object(string value) => value == null ? null : new String(value);
    }

    public class String : Object
    {
        readonly string value;
        public String(string value) { this.value = value; }
        public override string ToString() => value;
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message) { }
    }

    public class SecurityException : RuntimeException
    {
        public SecurityException() { }
        public SecurityException(string message) : base(message) { }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public string AbsolutePath { get; }
        public File(string path) { AbsolutePath = path; }
        public bool Mkdirs()
        {
            if (System.IO.Directory.Exists(AbsolutePath)) return false;
            // When the path names an existing file, or the directory cannot be made,
            // CreateDirectory throws here; Java's mkdirs returns false instead.
            System.IO.Directory.CreateDirectory(AbsolutePath);
            return true;
        }
        public override string ToString() => AbsolutePath;
    }
}
