using System;
using System.IO;
using System.Linq;
using DevExpress.XtraEditors;
using DeviceSim;
using HardwareConfig.Tests;
using HWCONFIG;
using HWCONFIG.Project;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.Driver;
using Obledex.Diagram.Shared.Forms.ActionDialog;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Enum;
using SolsaVel.Network.Structure;
using Xunit;

namespace StationComm.Tests
{
    /// <summary>
    /// The configurator (209) reaches an AS controller stand-in over Modbus TCP on 127.0.0.1 as its
    /// scan, download and upload do: through the hardware communication of the station's master node
    /// (UserProject.GetHwCommunication, as the main form's scan and the action dialog take it).
    /// </summary>
    public class HwConfigCommunicationTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "HwConfigCommunicationTests", Guid.NewGuid().ToString("N"));

        static HwConfigCommunicationTests()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramData")))
                Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Path.GetTempPath(), "HwConfigCommunicationTests", Guid.NewGuid().ToString("N"), "ProgramData"));
        }

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        /// <summary>Installs the DDF of an AS device with its machine code as the file manager does.</summary>
        private int Install(string prodCode, string type, string function, string machineCode)
        {
            string ddf = $@"<DDF>
  <Product>
    <OrigVersion FWVer=""01.00.00"">
      <ProdIdent VendorCode=""0x01"" ProdClass=""PLC"" ProdSeries=""AS"" ProdType=""{type}"" ProdCode=""{prodCode}"" CheckUnit=""0"" ProdaliasLen=""0"" />
      <ProdDescr ProdFuncName=""{function}"" ProdDescrName=""{type}"" ProdBriefName=""{type}"" />
      <ProdAppear ProdWidth=""1"" />
      <DataExch MaxParamToD=""0"" />
    </OrigVersion>
  </Product>
  <Parameter><OrigVersion FWVer=""01.00.00""><Param><Param-1 Name=""PLC label"" Type=""u8"" Size=""8"" Field=""28"" Max=""0x0000"" Min=""0x0000"" Default=""0x504C4331"" Address=""0x0002"" FieldAttr=""0x0000"" CmdAttr=""0x0000"" /><Param-4 Name=""I/O allocation at power on"" Type=""u16"" Size=""1"" Field=""3"" Max=""0x0002"" Min=""0x0000"" Default=""0x0000"" Address=""0x0001"" FieldAttr=""0x0000"" CmdAttr=""0x0000"" /><Param-500 Name=""Card 500"" Type=""u16"" Size=""1"" Field=""3"" Max=""0xFFFF"" Min=""0x0000"" Default=""0x0000"" Address=""0x0003"" FieldAttr=""0x0000"" CmdAttr=""0x0000"" /><Param-501 Name=""Card 501"" Type=""u16"" Size=""1"" Field=""3"" Max=""0xFFFF"" Min=""0x0000"" Default=""0x0000"" Address=""0x0004"" FieldAttr=""0x0000"" CmdAttr=""0x0000"" /><Param-600 Name=""Card 600"" Type=""u16"" Size=""1"" Field=""3"" Max=""0xFFFF"" Min=""0x0000"" Default=""0x0000"" Address=""0x0005"" FieldAttr=""0x0000"" CmdAttr=""0x0000"" /><Param-601 Name=""Card 601"" Type=""u16"" Size=""1"" Field=""3"" Max=""0xFFFF"" Min=""0x0000"" Default=""0x0000"" Address=""0x0006"" FieldAttr=""0x0000"" CmdAttr=""0x0000"" /><Param-615 Name=""CAN port working mode"" Type=""u16"" Size=""1"" Field=""3"" Max=""0x0003"" Min=""0x0000"" Default=""0x0000"" Address=""0x0000"" FieldAttr=""0x0000"" CmdAttr=""0x0000"" /></Param></OrigVersion></Parameter>
  <UserDefine><PLC><OrigVersion FWVer=""01.00.00""><InstallRestrictions><Module Position=""2"" SupportGroup=""0"" /><CPU RSlotCount=""8"" LSlotCount=""0"" /></InstallRestrictions><ParamMenu><Item Id=""1"" Name=""Basic"" /></ParamMenu><ParamRW><Item-1 Name=""Basic"" ReadFunc=""0x0000"" WriteFunc=""0x0000"" AreaCode=""0x0000"" ParamNo=""615,4,1"" /></ParamRW><Mapping><Mode Id=""2""><ParamMenuParamRW><Item Id=""1"" ParamMenuId=""1"" ParamRWId=""1"" /></ParamMenuParamRW></Mode></Mapping><MachineCode><Module Code=""{machineCode}"" /><CPU Code=""{machineCode}"" /></MachineCode><ParamComm><Display Label=""1"" /></ParamComm><Mode><Item Id=""1"" Name=""MainModuleOnAS200"" GroupAttr="""" /><Item Id=""2"" Name=""NormalModuleOnAHBasedBoard"" GroupAttr="""" /><Item Id=""3"" Name=""NormalModule"" GroupAttr="""" /></Mode></OrigVersion></PLC></UserDefine>
</DDF>";
            var xml = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(ddf));
            var count = xml.Count(c => c == 'I' || c == 'a' || c == 'n');
            var path = Path.Combine(folder, "0001" + prodCode.Substring(2) + ".ddf");
            Directory.CreateDirectory(folder);
            File.WriteAllText(path, "0.6\n" + xml.Insert(count, count.ToString()));
            Assert.True(DiaReader.ImportDescriptionFromFilePath(FileTypeCode.DDF, path).Result);
            var id = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.DDF, new DdfDevice { ProdClass = "PLC", ProdCode = prodCode });
            Assert.True(id.Result, id.ErrorMessage);
            return id.ReturnValue;
        }

        private static AsStation.Module Module(ushort id, byte xStart)
        {
            var record = new byte[24];
            record[0] = (byte)(id >> 8);
            record[1] = (byte)id;
            record[3] = 0x01; // version 01.00.00
            record[6] = xStart;
            record[7] = 16;
            return new AsStation.Module { Record = record };
        }

        /// <summary>Runs a ribbon item's action as the user does: the item's click opens the action dialog of the station's controller,
        /// its button of the same caption runs the tab shown in the progress window, whose Close (its Cancel once the task ended) ends it;
        /// the tab's Information then says it finished (or what it is given).</summary>
        internal static void RunFromTheRibbon(MainFormLoop program, string caption, string information = null)
        {
            program.Click(caption);
            var dialog = program.WaitFor(x => x is Form_ActionDialog);
            var run = program.Do(() => MainFormLoop.Descendants(dialog).OfType<SimpleButton>().Single(x => x.Text == caption));
            program.Form.BeginInvoke(new Action(run.PerformClick)); // posted: it opens the progress window, modal
            var progress = program.WaitFor(x => x is Form_Processing && MainFormLoop.Descendants(x).OfType<SimpleButton>().Single().Text == SolsaVel.Language.Common.Close);
            Assert.Contains(information ?? SolsaVel.Language.Common.Finished, program.Do(() => MainFormLoop.Descendants(dialog).OfType<MemoEdit>().Select(x => x.Text).ToList())); // the tab's Information
            program.Do(MainFormLoop.Descendants(progress).OfType<SimpleButton>().Single().PerformClick);
            program.WaitIdle();
        }

        /// <summary>
        /// The ribbon's scan, download and upload of an AS station, each through the action dialog it opens, against a controller that
        /// holds a module, reached through the communication manager's driver and the device picked in Communication Setting: the scan
        /// adds the module to the project, the download writes the project's layout, and the upload brings back the layout the
        /// controller holds, with the parameters that the download wrote, so that a scan after it goes through; the Project pane
        /// lists the modules that the scan and the upload put into the project, and the device view draws a module added or deleted
        /// after the scan once.
        /// </summary>
        [Fact]
        public void ScanDownloadAndUploadOfAnAsStation()
        {
            var cpuId = Install("0x010032E8", "AS332T", "CPU", "5A20");
            Install("0x01006201", "AS16AM10N", "DI", "6201");
            MainFormLoop.AsANewProcess();
            using (var controller = new AsStation { CpuCode = 0x5A20, Firmware = 0x1000 })
            using (var manager = new CommgrHost())
            using (var program = new MainFormLoop())
            {
                manager.AddDriver(new CommgrDriver { DriverName = "Ethernet1", DriverId = 1, DriverType = CommgrDriverType.Ethernet }, "127.0.0.1:" + controller.Port);
                var rack = new AsStation.Rack();
                rack.Modules.Add(Module(0x6201, 0));
                controller.Installed.Racks[1] = rack;
                program.NewProject("Demo", Directory.CreateDirectory(Path.Combine(folder, "Demo")).FullName, cpuId);
                var node = UserProject.Node.GetNodeOperatorAS(UserProject.Station.GetMasterNodeId(UserProject.Station.GetAllStationId().Single()));
                program.Click("Communication Setting");
                var setting = program.WaitFor(x => x.Name == "Form_CommunicationSetting");
                program.Do(() =>
                {
                    var controls = MainFormLoop.Descendants(setting).ToList();
                    ((ComboBoxEdit)controls.Single(x => x.Name == "comboBoxDriver")).SelectedItem = "Ethernet1";
                    ((LookUpEdit)controls.Single(x => x.Name == "lookUpEdit_IpAddress")).SelectedItem = "127.0.0.1:" + controller.Port;
                    ((SimpleButton)controls.Single(x => x.Name == "simpleButtonFinish")).PerformClick();
                });
                program.WaitIdle();
                Assert.Equal("Ethernet1 127.0.0.1:" + controller.Port, program.Do(() => MainFormLoop.Descendants(program.Form).OfType<DevExpress.XtraBars.Ribbon.RibbonStatusBar>().Single()
                    .ItemLinks.Cast<DevExpress.XtraBars.BarItemLink>().Single(x => x.Item.Name == "barStatusButtonCommSetting").Item.Caption)); // the status bar's link
                int Modules() => program.Do(() => ((NodeInfoBase)node.NodeInfoShell).GetRackInfoList().First().GetModuleBaseList().Count());
                int InTheProjectPane(string module) => program.Do(() => // the rows of the Project pane that show the module
                {
                    var tree = MainFormLoop.Descendants(program.Form).OfType<DevExpress.XtraTreeList.TreeList>().Single(x => x.Parent.GetType().Name == "UserControl_ProjectTree");
                    var count = 0;
                    for (var (index, row) = (0, tree.GetNodeByVisibleIndex(0)); row != null; row = tree.GetNodeByVisibleIndex(++index))
                        count += ((SolsaVel.IProjectTreeManager.ProjectTreeCustomNodeBase)tree.GetDataRecordByNode(row)).Text.EndsWith("(" + module + ")") ? 1 : 0;
                    return count;
                });
                SolsaVel.Common.CustomUI.MyRestrictMessageBox.SetProvider(new Agree());
                try
                {
                    RunFromTheRibbon(program, "Scan");
                    Assert.Equal(2, Modules());
                    program.WaitIdle(() => InTheProjectPane("AS16AM10N") == 1); // the Project pane is redrawn a moment after the action ends
                    program.AddFromProductList("AS16AM10N"); // after the view's redraw, a module added and deleted is drawn and taken away once
                    Assert.Equal(3, program.Drawn<Obledex.Diagram.AS.DeviceView.DiagramContainer_Module_As>().Count);
                    var added = program.Do(() => ((NodeInfoBase)node.NodeInfoShell).GetRackInfoList().First().GetModuleBaseList().Last());
                    program.Select<Obledex.Diagram.AS.DeviceView.DiagramContainer_Module_As>(x => x.GetModuleBase() == added);
                    program.Click("Delete");
                    program.WaitIdle(() => Modules() == 2);
                    Assert.Equal(2, program.Drawn<Obledex.Diagram.AS.DeviceView.DiagramContainer_Module_As>().Count);
                    RunFromTheRibbon(program, "Download");
                    Assert.Equal(new ushort[] { 0x6201 }, controller.Written.Racks[1].Modules.Select(m => (ushort)(m.Record[0] << 8 | m.Record[1])));
                    controller.Written.Racks[1].Modules.Add(Module(0x6201, 16)); // another engineer's download
                    RunFromTheRibbon(program, "Upload");
                    Assert.Equal(3, Modules());
                    program.WaitIdle(() => InTheProjectPane("AS16AM10N") == 2);
                    RunFromTheRibbon(program, "Scan"); // goes through with the CPU's label that the upload read back
                    Assert.Equal(2, Modules());
                    manager.Dispose();
                    RunFromTheRibbon(program, "Scan", "The communication manager does not answer on port " + CommgrHost.ManagerPort + ".");
                    Assert.Empty(program.Errors);
                }
                finally { SolsaVel.Common.CustomUI.MyRestrictMessageBox.SetProvider(null); }
            }
        }

        /// <summary>Answers every box as a user who agrees, and keeps the texts it was asked.</summary>
        internal class Agree : SolsaVel.Common.CustomUI.IMessageBoxProvider
        {
            public readonly System.Collections.Generic.List<string> Asked = new System.Collections.Generic.List<string>();
            public System.Windows.Forms.DialogResult Show(string text, string caption, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon icon, System.Windows.Forms.MessageBoxDefaultButton defaultButton)
            {
                Asked.Add(text);
                return buttons == System.Windows.Forms.MessageBoxButtons.YesNo || buttons == System.Windows.Forms.MessageBoxButtons.YesNoCancel ? System.Windows.Forms.DialogResult.Yes : System.Windows.Forms.DialogResult.OK;
            }
        }

        /// <summary>
        /// The ribbon's online mode on an AS station whose controller holds another configuration: the view asks to
        /// download first (answered yes), downloads and goes online, and reads the CPU's version on the controller's first
        /// layout reply; the ribbon's second click takes it offline, back to editing with the ribbon's actions enabled.
        /// </summary>
        [Fact]
        public void TheRibbonsOnlineModeDownloadsAndGoesOnlineWithAnAsStation()
        {
            var cpuId = Install("0x010032E8", "AS332T", "CPU", "5A20");
            MainFormLoop.AsANewProcess();
            using (var controller = new AsStation { CpuCode = 0x5A20, Firmware = 0x1000 })
            using (var program = new MainFormLoop())
            {
                program.Do(() => // Mono's synchronization context posts to one control, made on the thread that first used it (an earlier test's
                {                // ended loop): pointed at this loop, the process's one loop as in the program, so that the view's continuations run
                    var post = new System.Windows.Forms.Control();
                    post.CreateControl();
                    typeof(System.Windows.Forms.WindowsFormsSynchronizationContext).GetField("invoke_control", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, post);
                });
                program.NewProject("Demo", Directory.CreateDirectory(Path.Combine(folder, "Demo")).FullName, cpuId);
                var node = UserProject.Node.GetNodeOperatorAS(UserProject.Station.GetMasterNodeId(UserProject.Station.GetAllStationId().Single()));
                program.Do(() => node.ConnectorSetting.DataSource = new TcpConnectorSource("127.0.0.1") { Port = controller.Port, TimeoutMs = 2000 });
                var view = program.Do(() => Assert.IsType<Obledex.Diagram.AS.DeviceView.UserControl_AS_DeviceView>(program.Form.DiagramControlManager.GetActiveDiagramView()));
                var cpu = program.Do(() => node.GetMainModuleBase().FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo);
                var agree = new Agree();
                SolsaVel.Common.CustomUI.MyRestrictMessageBox.SetProvider(agree);
                try
                {
                    program.Click("Online Mode");
                    program.WaitIdle(() => cpu.FirmwareVersion == "01.00.00"); // read on the first reply, from the controller's system data
                    Assert.Equal(SolsaVel.Language.Message.OnlineNoMatchAskDownload, agree.Asked[0]);
                    Assert.Equal(program.Do(() => node.AsPacketHWCONFIGDownload().IOTableCode), controller.Written.IoTableCode);
                    Assert.Equal(UiState.Online, program.Do(() => view.UiState));
                    Assert.True(node.IsOnlineMode());

                    program.Click("Online Mode");
                    program.WaitIdle(() => !node.IsOnlineMode() && view.UiState == UiState.Edit);
                    Assert.True(program.Do(() => program.Item("Download").Enabled)); // the ribbon offline again
                    Assert.Empty(program.Errors);
                }
                finally { SolsaVel.Common.CustomUI.MyRestrictMessageBox.SetProvider(null); }
            }
        }
    }
}
