using System;
using System.IO;
using System.Linq;
using HWCONFIG.Project;
using SolsaVel.Define.Enum;
using Xunit;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// A connection of an AH controller's Modbus table goes into the download packet, as the action dialog's
    /// data-exchange download (and the .dlhw/.hw save) builds it: the packet addresses the connection's local
    /// registers in the register map of the name the controller's configuration gives (AH500 for a CPU
    /// other than the 5x0 ones) and its remote ones in the map of the remote's family (AHCPU5x1).
    /// </summary>
    public class AhDataExchangeTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "AhDataExchangeTests", Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void ConnectionOfAnAhControllersTableIsInItsDownloadPacket()
        {
            AhDescriptionFiles.InstallSet(folder);
            int cpu = AhDescriptionFiles.Install(folder, "0x00005A75", "AHCPU501-EN", "CPU", AhDescriptionFiles.Backplanes + @"<MachineCode><Module Code=""E008"" /><CPU Code=""5A75"" /></MachineCode>
<DataExchange><Item Id=""1"" Name=""COM1"" AreaCode=""D"" Address=""0x7000"" ProtocolType=""Modbus"" Connections=""32"" /></DataExchange>
<PhysicalPort><Item Id=""1"" Type=""COM"" /></PhysicalPort>
<DataExchangeMenu><Item Id=""1"" Name=""COM1 Data Exchange"" /></DataExchangeMenu>
<Mapping><Mode Id=""2""><PhysicalPortDataExchange><Item Id=""1"" PhysicalPortId=""1"" DataExchangeId=""1"" /></PhysicalPortDataExchange><DataExchangeMenuDataExchange><Item Id=""1"" DataExchangeMenuId=""1"" DataExchangeId=""1"" /></DataExchangeMenuDataExchange></Mode></Mapping>");
            MainFormLoop.AsANewProcess();
            using (var program = new MainFormLoop())
            {
                program.NewProject("Plant", Directory.CreateDirectory(Path.Combine(folder, "Plant")).FullName, cpu);
                program.Do(() =>
                {
                    var station = UserProject.Station.GetStationBases().Single();
                    var op = station.GetNodeOperatorAH(station.MasterNodeId);
                    var behavior = op.GetMainModuleBase().FieldBus.HardwareConfiguration.DataExchangeBehavior;
                    Assert.NotNull(behavior.AddModbusDataExchangeInfo(behavior.ModbusDataExchangeList.Single().Id, 1, DeviceType.AS300, DeviceType.AH500));

                    var packet = op.AhPacketHWCONFIGDownload();
                    Assert.Equal(1, packet.CpuSlotInfo.DataExchangeList.Single().DataExchangeItemList.First().StationId);
                });
            }
        }

        [Fact]
        public void UploadedTablesAfterOneOfAnUnknownIdAreStillLoaded()
        {
            AhDescriptionFiles.InstallSet(folder);
            int cpu = AhDescriptionFiles.Install(folder, "0x00005A75", "AHCPU501-EN", "CPU", AhDescriptionFiles.Backplanes + @"<MachineCode><Module Code=""E008"" /><CPU Code=""5A75"" /></MachineCode>
<DataExchange><Item Id=""1"" Name=""COM1"" AreaCode=""D"" Address=""0x7000"" ProtocolType=""Modbus"" Connections=""32"" /></DataExchange>
<PhysicalPort><Item Id=""1"" Type=""COM"" /></PhysicalPort>
<DataExchangeMenu><Item Id=""1"" Name=""COM1 Data Exchange"" /></DataExchangeMenu>
<Mapping><Mode Id=""2""><PhysicalPortDataExchange><Item Id=""1"" PhysicalPortId=""1"" DataExchangeId=""1"" /></PhysicalPortDataExchange><DataExchangeMenuDataExchange><Item Id=""1"" DataExchangeMenuId=""1"" DataExchangeId=""1"" /></DataExchangeMenuDataExchange></Mode></Mapping>");
            MainFormLoop.AsANewProcess();
            using (var program = new MainFormLoop())
            {
                program.NewProject("Plant", Directory.CreateDirectory(Path.Combine(folder, "Plant")).FullName, cpu);
                program.Do(() =>
                {
                    var station = UserProject.Station.GetStationBases().Single();
                    var op = station.GetNodeOperatorAH(station.MasterNodeId);
                    var behavior = op.GetMainModuleBase().FieldBus.HardwareConfiguration.DataExchangeBehavior;
                    var table = behavior.ModbusDataExchangeList.Single();
                    Assert.NotNull(behavior.AddModbusDataExchangeInfo(table.Id, 1, DeviceType.AS300, DeviceType.AH500));

                    // The controller sends back a table this CPU does not know before its COM1 table, whose
                    // connection (an AH remote, as the upload names it in 8 bytes) now talks to station 2.
                    var uploaded = op.AhPacketHWCONFIGDownload().CpuSlotInfo.DataExchangeList.Single();
                    uploaded.DataExchangeItemList.First().StationId = 2;
                    uploaded.DataExchangeItemList.First().RemoteDeviceType = SolsaVel.Define.Protocol.HWCONFIG.Ddf.DdfMappingTable.GetRemoteDeviceTypeByteArrayByEnum(DeviceType.AH_Series);
                    behavior.SetDataExchangeTable(new object[] { new SolsaVel.Common.Communication.Protocol.AH.AhDataExchange { Id = 9 }, uploaded });

                    Assert.Equal(2u, table.DdfDataExchangeInfoList.First().SlaveAddress);
                });
            }
        }
    }
}
