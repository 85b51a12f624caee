using System.IO;

namespace SolsaVel.Common.Utility.Extension
{
    public static class BinaryReaderExtension
    {
        /// <summary>
        /// True when the whole stream has been read.
        /// </summary>
        public static bool EOF(this BinaryReader reader)
        {
            return reader.BaseStream.Position >= reader.BaseStream.Length;
        }
    }
}
