using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Xunit;

public class PipelineCheckTests
{
    static readonly string Exe = Tool.Exe("188_ExeTestPipeline01", "ExeTestPipeline01.exe");

    /// <summary>Command 0x01, raw size, format field 8, CRC32, then the deflate body of a gzip stream.</summary>
    static byte[] Message(byte[] raw, bool corrupt)
    {
        var gz = new MemoryStream();
        using (var zip = new GZipStream(gz, CompressionMode.Compress, true))
            zip.Write(raw, 0, raw.Length);
        byte[] packed = gz.ToArray();
        byte[] crc = packed.Skip(packed.Length - 8).Take(4).ToArray();
        if (corrupt)
            crc[0] ^= 0xFF;
        return new byte[] { 0x01 }.Concat(BitConverter.GetBytes(raw.Length)).Concat(BitConverter.GetBytes((short)8))
            .Concat(crc).Concat(packed.Skip(10).Take(packed.Length - 18)).ToArray();
    }

    static byte Status(byte[] stdin)
    {
        using (var process = Tool.Start(Exe, stdin))
        {
            var output = new MemoryStream();
            process.StandardOutput.BaseStream.CopyTo(output);
            process.WaitForExit();
            Assert.Equal(1, output.Length);
            return output.ToArray()[0];
        }
    }

    [Fact]
    public void StatusByteForGoodCorruptAndMalformedPayloads()
    {
        byte[] raw = Encoding.ASCII.GetBytes("pipeline payload, pipeline payload");

        Assert.Equal(0x00, Status(Message(raw, corrupt: false)));
        Assert.Equal(0xFF, Status(Message(raw, corrupt: true)));
        Assert.Equal(0xF1, Status(new byte[0]));
        Assert.Equal(0xF1, Status(new byte[] { 0x01, 0x02 }));
    }
}
