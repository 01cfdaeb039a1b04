// Stand-in for the maker's file helper: creates folders and files, handing back the path it used.
// The caller joins paths with '\'; here they take this system's separator.
using System.IO;

namespace Sympraxis.Common.IOManager
{
    public class IOManager
    {
        private static readonly IOManager instance = new IOManager();

        public static IOManager GetInstance() => instance;

        public void CreateDirectory(ref string path)
        {
            path = ToSystemPath(path);
            Directory.CreateDirectory(path);
        }

        public void CreateFile2Stream(ref string path)
        {
            path = ToSystemPath(path);
            File.Create(path).Dispose();
        }

        private static string ToSystemPath(string path) => path.Replace('\\', Path.DirectorySeparatorChar);
    }
}
