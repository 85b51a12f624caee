using System.Linq;
using System.Text;
using DeviceSim;
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Common.Communication.Protocol.DNP3;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Utility;
using SolsaVel.Communication.AhSeries;
using SolsaVel.DescriptionFile.DdfParameter;
using ParameterInfo = SolsaVel.DescriptionFile.Structure.ParameterInfo;
using Xunit;

namespace StationComm.Tests
{
    public class AhSeriesTests
    {
        [Fact]
        public void ScanDownloadAndUploadOfAStation()
        {
            using (var controller = new AhStation { CpuCode = 0xE00A })
            {
                // AHCPU501-EN on a 4-slot main rack: a module in slot 1, slot 2 empty.
                var rack = new AhStation.Rack { RackNo = 1, RackId = 3, Power = 0x21 };
                rack.Slots.Add(new AhStation.Slot { Sid = 1, ModuleId = 0x5881, Version = 0x0102, Status = 1 });
                for (byte sid = 2; sid <= 4; sid++)
                    rack.Slots.Add(new AhStation.Slot { Sid = sid });
                controller.Racks.Add(rack);
                // The CPU label (parameter area 256): a type word, then UTF-16 text.
                var label = Encoding.Unicode.GetBytes("CPU");
                for (int i = 0; i < label.Length; i += 2)
                    controller[256, 1 + i / 2] = (ushort)(label[i] << 8 | label[i + 1]);
                var labelParam = new ParameterInfo { Id = 1, Address = "0", Type = "u8", Size = "8", Field = "TextEdit_String", FieldAttr = "0" };
                var labelValue = new DdfParameterValue(labelParam, "AHCPU501-EN", false);
                var ah = new AhSeries(ModbusMaster.GetModbusTCP(0, "127.0.0.1", controller.Port, 1000, 1));

                Assert.True(ah.Scan(0, new AhStructureGetDeviceDataAndCheck("E00A", "AHCPU501-EN", "01.00.00", "CPU", 1, labelParam, labelValue), null, out AhSeriesInfo station, new ReferenceBool(), false), ah.LastErrorMessage);
                Assert.Equal("CPU", station.LabelName);
                var slots = station.RackInfoList.Single().SlotInfoList;
                Assert.Equal(new ushort[] { 0x5881, 0, 0, 0 }, slots.Select(s => s.AhSlotBasicInformation.ModuleID));

                // Download the scanned station as the I/O table, with a configuration and a mapping of two words.
                station.IOTableCode = 0x12345678;
                station.IOConfigQuantity = 1;
                station.IOMStoDQuantity = 1;
                station.RackInfoList[0].PowerInfoList[0].PowerId = 0x21;
                slots[0].AhSlotConfigData.ModuleId = 0x5881;
                slots[0].AhSlotConfigData.InStartNo = 100;
                slots[0].ConfigData.AddRange(new ushort[] { 7, 8 });
                slots[0].ConfigDataLength = 2;
                slots[0].MsToDAmount = 1;
                slots[0].AhMsToDDataList.Add(new AhMsToDData { MsNumber = 3, DNumber = 200, Size = 2 });
                Assert.True(ah.Download(0, new AhStructureDownload("E00A", "AHCPU501-EN", "01.00.00", "CPU", 1, labelParam, labelValue, false), station, null, new ReferenceBool(), false), ah.LastErrorMessage);
                Assert.Equal(0x12345678u, controller.IoTableCode);

                var upload = new AhStructureUpload("E00A", "AHCPU501-EN", "01.00.00", "CPU", 1, labelParam, labelValue,
                    new SolsaVel.Common.Interface.DescriptionFile.IParamRW[0], new SolsaVel.Common.Interface.DescriptionFile.IDataExchange[0], new SolsaVel.Common.Interface.DeviceBase.IDdfParameterValue[0]);
                Assert.True(ah.Upload(0, upload, null, out AhSeriesInfo uploaded, new ReferenceBool(), false, null), ah.LastErrorMessage);
                Assert.Equal(0x12345678u, uploaded.IOTableCode);
                var slot = uploaded.RackInfoList.Single().SlotInfoList[0];
                Assert.Equal(4, uploaded.RackInfoList[0].SlotInfoList.Count);
                Assert.Equal((ushort)0x5881, slot.AhSlotConfigData.ModuleId);
                Assert.Equal(100u, slot.AhSlotConfigData.InStartNo);
                Assert.Equal(new ushort[] { 7, 8 }, slot.ConfigData);
                Assert.Equal(new uint[] { 200, 201 }, slot.AhMsToDDataList.Select(m => m.DNumber));
            }
        }

        [Fact]
        public void DownloadOfADnp3TableWritesItsTrailer()
        {
            using (var controller = new AhStation())
            {
                // Ten connections are two whole write requests of five sessions each.
                var table = new Dnp3PackedDataExchange(10, 0x20, 1, "DNP3") { IsDownload = true, OpMode = 1, CRC16Modbus = 0x1D0F };
                table.Dnp3DataExchangeSessions.Add(new Dnp3PackedDataExchangeSession { Enable = 1, RemoteSessionNumber = 7 });
                var station = new AhSeriesInfo();
                station.CpuSlotInfo.Dnp3DataExchangeTableList.Add(table);
                // The hardware download keeps the link open across its steps.
                var ah = new AhSeries(ModbusMaster.GetModbusTCP(0, "127.0.0.1", controller.Port, 1000, 1)) { IsKeepCommunication = true };

                Assert.True(ah.SetDataExchange(0, station, new ReferenceInt(0), new ReferenceBool()), ah.LastErrorMessage);
                Assert.Equal((ushort)1, controller[0x20, 0]);
                Assert.Equal((ushort)7, controller[0x20, 3]);
                // The CRC stands after the header, the ten sessions and the reserved word.
                Assert.Equal((ushort)0x1D0F, controller[0x20, 2 + 10 * 10 + 1]);
            }
        }

        [Fact]
        public void ScanOfAnotherCpuIsRefused()
        {
            using (var controller = new AhStation { CpuCode = 0xE00B })
            {
                var labelParam = new ParameterInfo { Id = 1, Address = "0", Type = "u8", Size = "8", Field = "TextEdit_String", FieldAttr = "0" };
                var ah = new AhSeries(ModbusMaster.GetModbusTCP(0, "127.0.0.1", controller.Port, 1000, 1));

                Assert.False(ah.Scan(0, new AhStructureGetDeviceDataAndCheck("E00A", "AHCPU501-EN", "01.00.00", "CPU", 1, labelParam, new DdfParameterValue(labelParam, "AHCPU501-EN", false)), null, out _, new ReferenceBool(), false));
                Assert.Contains("does not match", ah.LastErrorMessage);
            }
        }
    }
}
