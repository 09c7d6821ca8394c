// Stand-in for the Crestron SDK (Crestron.SimplSharp.CrestronIO): files on System.IO, with the
// processor's \NVRAM\ root mapped to the folder StandInSettings.NvramFolder names.
using System.Text;
using Crestron.SimplSharp;

namespace Crestron.SimplSharp.CrestronIO
{
    public enum FileMode
    {
        Open = 3
    }

    public enum FileAccess
    {
        Read = 1
    }

    public enum FileShare
    {
        Read = 1
    }

    public static class File
    {
        public static bool Exists(string path)
        {
            return System.IO.File.Exists(StandInSettings.MapPath(path));
        }
    }

    public class FileStream : System.IO.FileStream
    {
        public FileStream(string path, FileMode mode, FileAccess access, FileShare share)
            : base(StandInSettings.MapPath(path), (System.IO.FileMode)mode, (System.IO.FileAccess)access, (System.IO.FileShare)share)
        {
        }
    }

    public class StreamReader : System.IO.StreamReader
    {
        public StreamReader(FileStream stream, Encoding encoding) : base(stream, encoding)
        {
        }
    }
}
