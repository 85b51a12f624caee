using System.Linq;
using DeviceSim;
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Utility;
using SolsaVel.Communication.AsSeries;
using SolsaVel.DescriptionFile.DdfParameter;
using SolsaVel.Define.Enum;
using ParameterInfo = SolsaVel.DescriptionFile.Structure.ParameterInfo;
using Xunit;

namespace StationComm.Tests
{
    public class AsSeriesTests
    {
        private static AsStation.Module Module(ushort id, byte xStart, params ushort[] config)
        {
            var record = new byte[24];
            record[0] = (byte)(id >> 8);
            record[1] = (byte)id;
            record[6] = xStart;
            record[7] = 16;
            return new AsStation.Module { Record = record, ConfigData = config, ConfigChecksum = 0x55AA };
        }

        [Fact]
        public void ScanOfAStationReadsItsRacksAndModules()
        {
            using (var controller = new AsStation { CpuCode = 0x5A10 })
            {
                // Two modules beside the CPU, none on remote rack 2, one on remote rack 3.
                var cpuRack = new AsStation.Rack { Power = 0x0101 };
                cpuRack.Modules.Add(Module(0x6001, 0, 1, 2));
                cpuRack.Modules.Add(Module(0x6002, 16));
                controller.Installed.Racks[1] = cpuRack;
                controller.Installed.Racks[2] = new AsStation.Rack();
                var remote = new AsStation.Rack { Power = 0x0202 };
                remote.Modules.Add(Module(0x6003, 32, 9));
                controller.Installed.Racks[3] = remote;
                controller.Installed.ConfigChecksum = 0x1234;
                controller.Installed.ConfigQuantity = 3;

                var param = new ParameterInfo { Id = 1, Address = "0", Type = "u8", Size = "8", Field = "TextEdit_String", FieldAttr = "0" };
                var scan = new AsStructureScan("5A10", "AS332T-A", "01.00.00", "CPU", 1, param, new DdfParameterValue(param, "AS332T-A", false), FunctionCardBoxType.None);
                var logic = AsSeriesBusinessLogic.Create(AsSeriesBusinessLogic.BusinessLogicType.As300, ModbusMaster.GetModbusTCP(0, "127.0.0.1", controller.Port, 1000, 1));

                Assert.True(logic.Scan(0, scan, null, out AsSeriesInfo station, new ReferenceBool(), false), logic.LastErrorMessage);
                Assert.Equal(new[] { 1, 3 }, station.RackInfoList.Select(r => r.BID));
                Assert.Equal(new ushort[] { 0x6001, 0x6002 }, station.RackInfoList[0].SlotInfoList.Select(s => s.AsSlotConfigData.ModuleId));
                Assert.Equal(32, station.RackInfoList[1].SlotInfoList.Single().AsSlotConfigData.XStartNo);
                Assert.Equal(new ushort[] { 1, 2 }, station.RackInfoList[0].SlotInfoList[0].ConfigData);
                Assert.Equal((ushort)0x1234, station.IOConfigChecksum);
                Assert.Equal((ushort)0x5A10, station.AsSystemData.CPUModuleNo);
            }
        }

        [Fact]
        public void ScanReadsTheFunctionCardsOfAModuleWithACardBox()
        {
            using (var controller = new AsStation { CpuCode = 0x5A10 })
            {
                // An AS00SCM beside the CPU; its card type word (area 4, W1307) holds card 1 in
                // bits 0-2 and card 2 in bits 3-10.
                var cpuRack = new AsStation.Rack { Power = 0x0101 };
                cpuRack.Modules.Add(Module(0x0401, 0));
                controller.Installed.Racks[1] = cpuRack;
                controller.Installed.ConfigQuantity = 1;
                controller.ModuleWords[System.Tuple.Create(1, 1, 4, 1307)] = 0x0109;

                var param = new ParameterInfo { Id = 1, Address = "0", Type = "u8", Size = "8", Field = "TextEdit_String", FieldAttr = "0" };
                var scan = new AsStructureScan("5A10", "AS332T-A", "01.00.00", "CPU", 1, param, new DdfParameterValue(param, "AS332T-A", false), FunctionCardBoxType.None);
                var logic = AsSeriesBusinessLogic.Create(AsSeriesBusinessLogic.BusinessLogicType.As300, ModbusMaster.GetModbusTCP(0, "127.0.0.1", controller.Port, 1000, 1));

                Assert.True(logic.Scan(0, scan, null, out AsSeriesInfo station, new ReferenceBool(), false), logic.LastErrorMessage);
                var slot = station.RackInfoList[0].SlotInfoList.Single();
                Assert.True(slot.IsSupportFunctionCard);
                Assert.Equal((ushort)1, slot.FunctionCard1Type);
                Assert.Equal((ushort)33, slot.FunctionCard2Type);
            }
        }

        [Fact]
        public void ScanOfAnotherCpuIsRefused()
        {
            using (var controller = new AsStation { CpuCode = 0x5A11 })
            {
                var param = new ParameterInfo { Id = 1, Address = "0", Type = "u8", Size = "8", Field = "TextEdit_String", FieldAttr = "0" };
                var scan = new AsStructureScan("5A10", "AS332T-A", "01.00.00", "CPU", 1, param, new DdfParameterValue(param, "AS332T-A", false), FunctionCardBoxType.None);
                var logic = AsSeriesBusinessLogic.Create(AsSeriesBusinessLogic.BusinessLogicType.As300, ModbusMaster.GetModbusTCP(0, "127.0.0.1", controller.Port, 1000, 1));

                Assert.False(logic.Scan(0, scan, null, out _, new ReferenceBool(), false));
                Assert.Contains("CPU type is inconsistent", logic.LastErrorMessage);
            }
        }
    }
}
