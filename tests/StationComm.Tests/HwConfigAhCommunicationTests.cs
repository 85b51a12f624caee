using System;
using System.IO;
using System.Linq;
using DeviceSim;
using HardwareConfig.Tests;
using HWCONFIG.Project;
using SolsaVel.Common.Communication.ConnectorSource;
using Xunit;

namespace StationComm.Tests
{
    /// <summary>
    /// The configurator (209) from its start, as its user scans, downloads and uploads an AH station: the ribbon's
    /// Scan, Download and Upload open the action dialog, whose Run works through its task in the progress window.
    /// </summary>
    public class HwConfigAhCommunicationTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "HwConfigAhCommunicationTests", Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        // A parameter menu of the CPU: its download dialog offers a tab of the menus.
        private const string GeneralMenu = @"<ParamRW><Item-1 Name=""PLC label"" ReadFunc="""" WriteFunc="""" AreaCode=""0001"" ParamNo="""" /></ParamRW><ParamMenu><Item Id=""1"" Name=""General"" /></ParamMenu>"
            + @"<Mapping><Mode Id=""2""><ParamMenuParamRW><Item Id=""1"" ParamMenuId=""1"" ParamRWId=""1"" /></ParamMenuParamRW></Mode><Mode Id=""3""><ParamMenuParamRW><Item Id=""2"" ParamMenuId=""1"" ParamRWId=""1"" /></ParamMenuParamRW></Mode></Mapping>";

        /// <summary>The module of the AH description-file set in the first I/O slot of a main rack of its own (4 I/O slots under the
        /// rack code 7, redundant power, that the upload reads as 4 slots; the set's main rack has 1 under the code 5, read as 8)
        /// and a CPU that names that rack.</summary>
        [Fact]
        public void ScanDownloadAndUploadOfAnAhStation()
        {
            AhDescriptionFiles.InstallSet(folder);
            AhDescriptionFiles.Install(folder, "0x00005B77", "AHBP04MR-C", "MBD_XD", @"<Slots><Slot Id=""0""><Item Type=""Redundant"" /></Slot><Slot Id=""1""><Item Type=""Redundant"" /></Slot><Slot Id=""2""><Item Type=""CPU"" /></Slot><Slot Id=""3""><Item Type=""DIO"" /></Slot><Slot Id=""4""><Item Type=""DIO"" /></Slot><Slot Id=""5""><Item Type=""DIO"" /></Slot><Slot Id=""6""><Item Type=""DIO"" /></Slot></Slots><MachineCode><Module Code=""5B77"" /><MBD Code=""0007"" /></MachineCode>");
            int cpu = AhDescriptionFiles.Install(folder, "0x00005A77", "AHCPU510-EN", "CPU", @"<SupportBackplane><Item Id=""1"" BackplaneId=""00005B77"" CommunicationRackId=""0007"" IsDefault=""1"" IsMain=""1"" /></SupportBackplane><MachineCode><Module Code=""E005"" /><CPU Code=""5A77"" /></MachineCode><ParamComm><Display Label=""2"" /></ParamComm>" + GeneralMenu,
                @"<Param-2 Name=""PLC label"" Type=""u8"" Size=""8"" Field=""28"" Max=""0x0000"" Min=""0x0000"" Default=""0x504C4331"" Address=""0x0002"" FieldAttr=""0x0000"" CmdAttr=""0x0000"" />");
            MainFormLoop.AsANewProcess();
            SolsaVel.Common.CustomUI.MyRestrictMessageBox.SetProvider(new HwConfigCommunicationTests.Agree());
            try
            {
                using (var controller = new AhStation { CpuCode = 0x5A77, Firmware = 0x1000 })
                using (var program = new MainFormLoop())
                {
                    var rack = new AhStation.Rack { RackNo = 1, RackId = 7 };
                    for (byte sid = 1; sid <= 4; sid++) // the first I/O slot holds the module
                        rack.Slots.Add(new AhStation.Slot { Sid = sid, ModuleId = (ushort)(sid == 1 ? 0x5C71 : 0), Version = 0x0100, Status = 1 });
                    controller.Racks.Add(rack);
                    program.NewProject("Demo", Directory.CreateDirectory(Path.Combine(folder, "Demo")).FullName, cpu);
                    var node = UserProject.Node.GetNodeOperatorAH(UserProject.Station.GetMasterNodeId(UserProject.Station.GetAllStationId().Single()));
                    program.Do(() => node.ConnectorSetting.DataSource = new TcpConnectorSource("127.0.0.1") { Port = controller.Port, TimeoutMs = 2000 });
                    int before = node.GetAllModuleBaseList().Count;

                    HwConfigCommunicationTests.RunFromTheRibbon(program, "Scan");
                    Assert.Equal(before + 1, node.GetAllModuleBaseList().Count);

                    HwConfigCommunicationTests.RunFromTheRibbon(program, "Download");
                    Assert.Equal(node.AhPacketHWCONFIGDownload().IOTableCode, controller.IoTableCode);

                    program.Do(() => node.ClearAllModule(false));
                    HwConfigCommunicationTests.RunFromTheRibbon(program, "Upload");
                    Assert.Equal(before + 1, node.GetAllModuleBaseList().Count);
                    Assert.Empty(program.Errors);
                }
            }
            finally
            {
                SolsaVel.Common.CustomUI.MyRestrictMessageBox.SetProvider(null);
                UserProject.Station.ClearAll(); // the project stays open in the program's state
            }
        }
    }
}
