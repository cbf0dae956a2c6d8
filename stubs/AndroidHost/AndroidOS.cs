// Stand-in for the one Android API that the app's file access and logger call: the external
// storage folder, which on this machine lies below the host's data folder.
namespace Android.OS
{
    internal static class Environment
    {
        internal static Java.IO.File ExternalStorageDirectory =>
            new Java.IO.File(System.IO.Path.Combine(Fentetor.AndroidHost.Host.Datenordner, "extern"));
    }
}

namespace Java.IO
{
    internal sealed class File
    {
        public File(string path) => Path = path;

        public string Path { get; }
    }
}
