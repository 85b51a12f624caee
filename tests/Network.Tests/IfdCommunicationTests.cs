using System.Collections.Generic;
using DeviceSim;
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Utility;
using SolsaVel.Communication.IfdSeries;
using Xunit;

namespace Network.Tests
{
    public class IfdCommunicationTests
    {
        private static ModbusTcpDevice Device()
        {
            var device = new ModbusTcpDevice();
            device.Identification[1] = "IFD-0613";
            device.Identification[2] = "V1.02";
            device.Identification[5] = "IFD6530";
            return device;
        }

        [Fact]
        public void DownloadWritesParametersInBlocksAndReadsFirmware()
        {
            using (var device = Device())
            {
                var ifd = new IfdSeries(ModbusMaster.GetModbusTCP(1, "127.0.0.1", device.Port, 1000, 1));
                var match = new IfdStructureIsDeviceMatch("0613", "IFD6530");
                var words = new List<ushort>();
                for (int i = 0; i < 250; i++)
                    words.Add((ushort)(0x1000 + i));
                var info = new AsSeriesInfo { CpuSlotInfo = new AsSeriesSlotInfo { ParameterInfoList = new List<ParameterInfo>
                {
                    new ParameterInfo { BeginAddr = 0x200, WordCount = 250, DataList = words, IsDownload = true },
                    new ParameterInfo { BeginAddr = 0x600, WordCount = 1, DataList = new List<ushort> { 7 }, IsDownload = false },
                } } };

                Assert.True(ifd.Download(1, match, info, null, new ReferenceBool()), ifd.GetLastErrorMessage());
                Assert.Equal(0x1000, device[0x200]);
                Assert.Equal(0x1000 + 249, device[0x200 + 249]);
                Assert.Equal(0, device[0x600]);

                Assert.True(ifd.GetFirmwareVersion(1, match, out string version), ifd.GetLastErrorMessage());
                Assert.Equal("V1.02", version);
            }
        }

        [Fact]
        public void OtherModelIsRefused()
        {
            using (var device = Device())
            {
                var ifd = new IfdSeries(ModbusMaster.GetModbusTCP(1, "127.0.0.1", device.Port, 1000, 1));
                var info = new AsSeriesInfo { CpuSlotInfo = new AsSeriesSlotInfo { ParameterInfoList = new List<ParameterInfo>() } };

                Assert.False(ifd.Download(1, new IfdStructureIsDeviceMatch("0700", "IFD9000"), info, null, new ReferenceBool()));
            }
        }
    }
}
