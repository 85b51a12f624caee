using System;
using System.IO;
using System.Linq;
using DeviceSim;
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.Communication.Protocol.EIPNET;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Communication.Eip;
using SolsaVel.Communication.Eip.EIPParameterDataSource;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Enum;
using SolsaVel.Network.EtherNetIP.Structure;
using Xunit;

namespace StationComm.Tests
{
    public class EipCommunicationTests
    {
        // vendor, product type, product code, major and minor revision of the EDS.
        private const string EdsId = "031F000C00050001" + "0002";

        static EipCommunicationTests()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramData")))
                Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Path.GetTempPath(), "EipCommunicationTests", Guid.NewGuid().ToString("N"), "ProgramData"));
        }

        /// <summary>An adapter with two parameters (UINT and USINT of the parameter object) and one TCP/IP port.</summary>
        private const string DriveEds =
            "[File]\nDescText = \"Drive\";\nCreateDate = 01-01-2020;\nCreateTime = 12:00:00;\nRevision = 1.1;\n\n" +
            "[Device]\nVendCode = 799;\nVendName = \"Vendor B\";\nProdType = 12;\nProdTypeStr = \"Drive\";\n" +
            "ProdCode = 9;\nMajRev = 1;\nMinRev = 2;\nProdName = \"Drive\";\nCatalog = \"DR-1\";\n\n" +
            "[Device Classification]\nClass1 = EtherNetIP;\n\n" +
            "[Params]\nParam1 = 0, 6, \"20 0F 24 01 30 01\", 0x0000, 0xC7, 2, \"Speed\", \"\", \"\", 0, 1000, 10;\n" +
            "Param2 = 0, 6, \"20 0F 24 02 30 01\", 0x0000, 0xC6, 1, \"Mode\", \"\", \"\", 0, 3, 1;\n\n" +
            "[TCP/IP Interface Class]\nRevision = 4;\nMaxInst = 1;\nNumber_Of_Static_Instances = 1;\nMax_Number_Of_Dynamic_Instances = 0;\n";

        private static EtherNetIP Drive()
        {
            var path = Path.Combine(Path.GetTempPath(), "EipCommunicationTests", Guid.NewGuid().ToString("N") + ".eds");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, DriveEds);
            var import = DiaReader.ImportDescriptionFromFilePath(FileTypeCode.EDS, path);
            Assert.True(import.Result, import.ErrorMessage);
            var drive = new EtherNetIP(DiaReader.GetDiaDeviceIdByEipIdentity(799, 12, 9, 1, 2).ReturnValue);
            drive.PortList.Single().IpAddress = "127.0.0.1".IpAddressStringToUint();
            return drive;
        }

        private static string Messages(Eip eip) => string.Join("; ", eip.LastErrorMessage.Select(x => x.Message));

        private static IEipParameterItem_KeyValue Item(IEipParameterGroup group, string id) =>
            ((EipParameterItem_KeyValue)Assert.Single(group.Items)).Items.Single(x => x.Id == id);

        [Fact]
        public void EdsParametersAndIpSettingAreDownloadedToTheDeviceAndUploadedBack()
        {
            using (var device = new EipDevice { VendorId = 799, DeviceType = 12, ProductCode = 9, ProductName = "Drive" })
            {
                var eip = new Eip();
                var written = Drive();
                written.DeviceParameterValue.Single(x => x.No == "1").SetNewValue("250");
                written.DeviceParameterValue.Single(x => x.No == "2").SetNewValue("3");
                Assert.True(eip.DownloadEdsParameter(string.Empty, written), Messages(eip));

                var read = Drive();
                Assert.Equal(new[] { "10", "1" }, read.DeviceParameterValue.Select(x => x.SetValue));
                Assert.True(eip.UploadEdsParameter(string.Empty, read), Messages(eip));
                Assert.Equal(new[] { "250", "3" }, read.DeviceParameterValue.Select(x => x.SetValue));

                var ip = eip.UploadEtherNetIpParameter(EipParameterGroupType.IpSetting, read);
                Assert.True(ip.Result, ip.ErrorMessage);
                Assert.Equal("127.0.0.1", Item(ip.ReturnValue, "IP Address").SetValue);
                Assert.True(Item(ip.ReturnValue, "IP Configured").SetNewValue("2").Result);
                Item(ip.ReturnValue, "Gateway Address").SetNewValue("127.0.0.254");
                Item(ip.ReturnValue, "Host Name").SetNewValue("press");
                Assert.True(eip.DownloadEtherNetIpParameter(ip.ReturnValue, read), Messages(eip));

                Assert.Equal(2u, device.ConfigurationControl(1));
                var again = eip.UploadEtherNetIpParameter(EipParameterGroupType.IpSetting, read);
                Assert.True(again.Result, again.ErrorMessage);
                Assert.Equal(new[] { "2", "127.0.0.1", "255.0.0.0", "127.0.0.254", "press" }, again.ReturnValue.Items.Cast<EipParameterItem_KeyValue>().Single().Items.Select(x => x.SetValue));
            }
        }

        [Fact]
        public void ParameterTheDeviceDoesNotHoldIsReportedAndTheRestIsRead()
        {
            using (new EipDevice { VendorId = 799, DeviceType = 12, ProductCode = 9, ProductName = "Drive" })
            {
                var eip = new Eip();
                var read = Drive();

                Assert.True(eip.UploadEdsParameter(string.Empty, read));
                Assert.Equal(2, eip.LastErrorMessage.Count(x => x.Level == Level.Warning));
                Assert.Contains("Path destination unknown", Messages(eip));
                Assert.Equal(new[] { "10", "1" }, read.DeviceParameterValue.Select(x => x.SetValue));
            }
        }

        [Fact]
        public void BoolParameterSetByTheUserIsDownloaded()
        {
            using (new EipDevice { VendorId = 799, DeviceType = 12, ProductCode = 10, ProductName = "Valve" })
            {
                var path = Path.Combine(Path.GetTempPath(), "EipCommunicationTests", Guid.NewGuid().ToString("N") + ".eds");
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, DriveEds.Replace("ProdCode = 9;", "ProdCode = 10;").Replace("0xC6, 1, \"Mode\", \"\", \"\", 0, 3, 1", "0xC1, 1, \"Open\", \"\", \"\", 0, 1, 0"));
                Assert.True(DiaReader.ImportDescriptionFromFilePath(FileTypeCode.EDS, path).Result);
                var valve = new EtherNetIP(DiaReader.GetDiaDeviceIdByEipIdentity(799, 12, 10, 1, 2).ReturnValue);
                valve.PortList.Single().IpAddress = "127.0.0.1".IpAddressStringToUint();
                var eip = new Eip();

                Assert.True(valve.DeviceParameterValue.Single(x => x.No == "2").SetNewValue("True").Result);
                Assert.True(eip.DownloadEdsParameter(string.Empty, valve), Messages(eip));
            }
        }

        [Fact]
        public void PreOnlineCompareChecksIdentityAndReadsVersionAndVerifyCodes()
        {
            using (new EipDevice { VendorId = 0x31F, DeviceType = 0x0C, ProductCode = 5, MajorRevision = 1, MinorRevision = 2, ProductName = "Scanner" })
            using (var controller = new AhDevice())
            {
                controller[1536, 0] = 0x0102;
                controller[1536, 2] = 2;
                controller[1552, 0] = 0x1234;
                controller[1552, 1] = 0x5678;
                controller[1552, 3] = 9;
                var eip = new Eip(ModbusMaster.GetModbusTCP(0, "127.0.0.1", controller.Port, 1000, 1));
                var info = new EipOnlineInfo();

                Assert.True(eip.PreOnlineCompare(EdsId, "Scanner", ref info), string.Join("; ", eip.LastErrorMessage));
                Assert.Equal(0x0102, info.Version);
                Assert.Equal(new uint[] { 0x12345678, 9 }, info.VerifyCode);
            }
        }

        [Fact]
        public void RefusedControllerConnectionFails()
        {
            int port;
            using (var controller = new AhDevice())
                port = controller.Port;
            var eip = new Eip(ModbusMaster.GetModbusTCP(0, "127.0.0.1", port, 1000, 1));
            var info = new EipOnlineInfo();

            Assert.False(eip.PreOnlineCompare(EdsId, "Scanner", ref info));
            Assert.NotEmpty(eip.LastErrorMessage);
        }

        [Fact]
        public void OtherDeviceIsRefused()
        {
            using (new EipDevice { VendorId = 0x31F, DeviceType = 0x0C, ProductCode = 6, ProductName = "Other" })
            {
                var result = new Eip().CheckDevice(EdsId, "127.0.0.1", "Scanner");

                Assert.False(result.Result);
                Assert.Contains("Other", result.ErrorMessage);
            }
        }
    }
}
