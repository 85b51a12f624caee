using System;
using System.IO;
using FirmwareUpdateTool;
using SolsaVel.Common.Communication.Connector;
using Xunit;

namespace StationComm.Tests
{
    /// <summary>The firmware update dialog's model (207): the update file it loads for an AH5x1 CPU.</summary>
    public class FirmwareUpdateToolTests
    {
        /// <summary>A version 2 file: 1024-byte header whose fields stand at the offsets it names, then the image.</summary>
        private static string FirmwareFile(ushort machineType, byte[] image)
        {
            var header = new byte[1024];
            void U16(int at, int value) { header[at] = (byte)value; header[at + 1] = (byte)(value >> 8); }
            U16(0, 2);
            U16(2, 32); U16(4, 34); U16(12, 36); U16(14, 40); U16(16, 42);
            U16(32, machineType);
            U16(34, 0x1234);
            U16(36, image.Length); U16(38, 0);
            U16(40, 0x0105);
            U16(42, 2);
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bin");
            using (var file = File.Create(path))
            {
                file.Write(header, 0, header.Length);
                file.Write(image, 0, image.Length);
            }
            return path;
        }

        [Fact]
        public void AnUpdateFileIsLoadedAndCheckedAgainstTheProjectCpu()
        {
            const ushort ah5x1 = 57352;
            var model = new FirmwareUpdateModel(ModbusMaster.GetModbusTCP(0, "127.0.0.1", 1, 100, 1), 0, ah5x1, "AH5x1", 0, null);
            string fits = FirmwareFile(ah5x1, new byte[16]);
            string other = FirmwareFile(ah5x1 + 1, new byte[16]);
            try
            {
                Assert.True(model.LoadUpdateFile(fits), model.LastErrorMesssage);
                Assert.True(model.IsFileCompatibleWithModule);
                Assert.Equal("1.23.40 sub 05", model.FileFirmwareVersionString);

                Assert.True(model.LoadUpdateFile(other));
                Assert.False(model.IsFileCompatibleWithModule);

                File.WriteAllBytes(other, new byte[1030]); // header version 0, image size 0
                Assert.False(model.LoadUpdateFile(other));
                Assert.Equal(string.Empty, model.FilePath);
            }
            finally
            {
                File.Delete(fits);
                File.Delete(other);
            }
        }
    }
}
