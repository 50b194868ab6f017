// Stand-in for Mono.Android's Java.Lang and Java.IO bindings: only the types the Android project names.
namespace Java.Lang
{
    /// <summary>Base of every bound type.</summary>
    public class Object
    {
    }

    /// <summary>Text, plain or with spans; ToString gives its characters.</summary>
    public interface ICharSequence
    {
    }
}

namespace Java.IO
{
    /// <summary>An open file: here the path of the file it reads.</summary>
    public sealed class FileDescriptor : Java.Lang.Object
    {
        internal FileDescriptor(string path) { Path = path; }

        public string Path { get; }
    }
}
