using PelreLin.Component.Common.Utils;

namespace PelreLin.DranoVel.IO
{
    /// <summary>
    /// CRC-32 (IEEE 802.3) of a stream, through the component framework's <see cref="CheckSum"/>.
    /// </summary>
    public class CRC32
    {
        /// <summary>
        /// The CRC-32 of the stream's bytes from its current position to its end.
        /// </summary>
        public uint GetCrc32(System.IO.Stream inputStream)
        {
            var data = new System.IO.MemoryStream();
            inputStream.CopyTo(data);
            return CheckSum.GetCrc32(data.ToArray());
        }
    }
}
