// The file cache of the compressed project that Network's other files call and no file held (as 038's Network.Members).
using System.IO;
using System.Text;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    public partial class Network
    {
        /// <summary>The cache of the compressed project: one file per entry.</summary>
        protected static void WriteFileCache(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text, Encoding.UTF8);
        }

        protected static void WriteFileCache(string path, byte[] bytes)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
        }

        protected static bool TryGetFileCache(string path, out string text)
        {
            text = File.Exists(path) ? File.ReadAllText(path, Encoding.UTF8) : null;
            return text != null;
        }

        protected static bool TryGetFileCache(string path, out byte[] bytes)
        {
            bytes = File.Exists(path) ? File.ReadAllBytes(path) : null;
            return bytes != null;
        }
    }
}
