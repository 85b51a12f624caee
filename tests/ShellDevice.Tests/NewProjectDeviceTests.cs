using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Xml;
using Caliburn.Micro;
using PelreLin.DIAStudio.BribeLor.Modules.Solution;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.BribeLor.Modules.Option;
using PelreLin.DranoVel.BribeLor.Modules.Solution;
using PelreLin.DIAStudio.DIAStudio.Common.Project;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Project;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.BookMark;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using Xunit;

namespace ShellDevice.Tests
{
    /// <summary>
    /// A new project with its device (182): the new-project dialog's OK, then the project tree's
    /// add-device dialog (SelectDeviceViewModel) given a model of the device catalogue, which the
    /// description files installed in the device data folder make.
    /// </summary>
    public class NewProjectDeviceTests
    {
        private class NoTexts : ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        private readonly string root = Path.Combine(Path.GetTempPath(), "NewProjectDeviceTests", Guid.NewGuid().ToString("N"));

        public NewProjectDeviceTests()
        {
            if (!UriParser.IsKnownScheme("pack"))
            {
                UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);
            }
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(root, "config"));
            var container = new CompositionContainer(new TypeCatalog(typeof(SolutionManager), typeof(TreeViewManager), typeof(BookMarkManager),
                typeof(ProjectExceptionManager), typeof(LanguageManager), typeof(LayoutManager), typeof(PelreLin.DranoVel.BribeLor.Modules.Shell.ViewModels.ShellViewModel),
                typeof(PelreLin.DranoVel.UIFramework.Modules.StatusBar.StatusBarManager), typeof(PelreLin.DranoVel.UIFramework.Modules.Option.OptionManager),
                typeof(PelreLin.DranoVel.UIFramework.Modules.Bar.BarManager), typeof(PelreLin.DIAStudio.UIFramework.Commands.CommandManager),
                // The project and device nodes' context menus take these from the command manager, which imports every command (CommandBases' InheritedExport).
                typeof(CopyCommand), typeof(PasteCommand), typeof(DeleteCommand), typeof(UploadCommand), typeof(DownloadCommand), typeof(OnlineCommand), typeof(OfflineCommand), typeof(UpdateDeviceCommand), typeof(PropertyCommand)));
            container.ComposeExportedValue<IEventAggregator>(new EventAggregator());
            ((LanguageManager)container.GetExportedValue<ILanguageManager>()).AddResource(new NoTexts());
            IoC.GetInstance = (service, key) => container.GetExportedValues<object>(string.IsNullOrEmpty(key) ? AttributedModelServices.GetContractName(service) : key).FirstOrDefault();
            IoC.GetAllInstances = service => container.GetExportedValues<object>(AttributedModelServices.GetContractName(service));
            // A language chosen, as the shell does at its start: the drive's communication thread (VFDCommProcessMgr.CommThreadLoop)
            // takes its culture, and on none throws and calls itself again until its stack overflows.
            container.GetExportedValue<ILanguageManager>().ChangeLanguage("en-US", false);
            new System.Windows.Application();
            ProjectGeneralSettingOption.Instance().IsProjectBackup = false;
            InstallDriveDdf();
        }

        /// <summary>A drive's description file in the device data folder, as the repository installs it, and the catalogue rebuilt.</summary>
        private static void InstallDriveDdf()
        {
            // The installed program's resource folder of the model (its default comment files are not in the tree).
            string comments = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Programming", "Resource", "VFD_Series", "C2000");
            Directory.CreateDirectory(comments);
            foreach (string language in new[] { "ENG", "CHT", "CHS" })
            {
                File.WriteAllText(Path.Combine(comments, "C2000_CMT_" + language + ".xml"), "<AddressComments />");
            }
            string folder = Path.Combine(DdfManager.GetDdfFolder(), "0006");
            Directory.CreateDirectory(folder);
            WriteDriveDdf(Path.Combine(folder, DdfManager.GetDdfName(PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode.Vfd, "0x00002342") + ".ddf"));
            Assert.True(DdfManager.RefreshDeviceDbAndXml(DdfManager.GetDeviceXmlPath(), "1.0"));
            PelreLin.DranoVel.Product.DDF.DeviceFileReader.ReloadDeviceXml();
        }

        /// <summary>The description file of a C2000 drive (product class 0006, code 0x00002342).</summary>
        internal static void WriteDriveDdf(string path, string code = "0x00002342")
        {
            // As the parser reads a DDF file: the "0.6" header line, then the Base64 of the XML with
            // the count of its 'I', 'a' and 'n' characters written into it at the index of that count.
            string text = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(@"<DDF>
  <File><Content><BuilderDescr DDFContentVer=""1"" /></Content></File>
  <Product><OrigVersion FWVer=""1.00"">
    <ProdIdent VendorCode=""0x01"" ProdCate=""Drive"" ProdClass=""VFD"" ProdSeries=""C"" ProdSubseries=""VFD-C2000"" ProdType=""VFD-C2000"" ProdCode=""" + code + @""" />
    <ProdDescr ProdFuncName=""Inverter"" ProdDescrName=""C2000 drive"" ProdDescrName_CHS="""" ProdDescrName_CHT="""" />
  </OrigVersion></Product>
  <Parameter><OrigVersion FWVer=""1.00""><Group><Grp-0 Name=""P0"" GroupAttr=""0000"" ParamNo=""1"" /></Group>
    <Param><Param-1 Name=""P0-01"" UnitName="""" Address=""0x0001"" CmdAttr=""0"" Min=""0"" Max=""100"" Default=""0"" DotNumber=""0"" /></Param></OrigVersion></Parameter>
  <Communication><OrigVersion FWVer=""1.00"">
    <Port DefPCCommPortId=""1""><Port-1 Id=""1"" Name=""LAN"" DefItemNum=""1"" IsFwdEnb=""0"" IsPortScanEnb=""0"">
      <Item-1 InterfaceType=""Ethernet"" ProtocolType=""ModbusTcp"" DefIPNum=""127.0.0.1"" DefPortNum=""502"" DefStationNum=""1"" /></Port-1></Port>
    <Baudrate><Baud-1 bps=""38400"" /></Baudrate><Format><Format-1 Type=""8,E,1"" /></Format><ProtocolMode><Mode-1 Mode=""RTU"" /></ProtocolMode>
  </OrigVersion></Communication>
  <Register><OrigVersion FWVer=""1.00"" /></Register>
  <Exception><OrigVersion FWVer=""1.00"" /></Exception>
</DDF>"));
            int count = text.Count(c => c == 'I' || c == 'a' || c == 'n');
            File.WriteAllText(path, "0.6\n" + text.Insert(count, count.ToString()));
        }

        [Fact]
        public void ANewProjectGetsTheChosenDeviceInItsTree()
        {
            var explorer = new SolutionExplorerViewModel(IoC.Get<ITreeViewManager>(), IoC.Get<ISolutionManager>());
            var dialog = new NewProjectViewModel(BribeLorProject.SollaNia) { Directory = root, Name = "Line6" };
            dialog.OKCommand.Execute(null);
            IProject project = IoC.Get<ISolutionManager>().Solution.CurrentProject;

            // The add-device dialog of the project node, the drive picked in the catalogue.
            var select = new SelectDeviceViewModel(project);
            var model = (XmlElement)PelreLin.DranoVel.Product.DDF.DeviceFileReader.LoadXmlDocument.SelectSingleNode("//*[@ProdCode='0x00002342']");
            select.DeviceSelectionChanged(model);
            select.DeviceName = "Drive1";
            select.OKCommand.Execute(null);

            var device = project.Devices.Single();
            Assert.Equal("Drive1", device.Name);
            ITreeNodeItem projectNode = IoC.Get<ITreeViewManager>().TreeNodeItems.Single(n => project.ContentID.Equals(n.ContentId));
            Assert.Contains(device.DeviceTreeNode, projectNode.Nodes);
        }

        /// <summary>
        /// A motion controller added to the project through the add-device dialog (099 CreateDeviceByDDF on a GMC
        /// description file, class 000A): the controller with the function nodes it registers by key.
        /// </summary>
        [Fact]
        public void AMotionControllerAddedToTheProjectHasItsFunctionNodes()
        {
            var device = AddMotionController();
            var nodes = new System.Collections.Generic.Dictionary<string, Type>
            {
                ["QUAMEVIKCommunication"] = typeof(PelreLin.DranoVel.Quamevik.Function.Communication.QuamevikCommunication),
                ["ParameterSetting"] = typeof(PelreLin.DranoVel.Quamevik.Function.HWConfig.Parameter.QuamevikParameterSetting),
                ["QuamevikHWConfig"] = typeof(PelreLin.DranoVel.Quamevik.Function.HWConfig.QuamevikHardwareConfiguration),
                ["EtherCAT"] = typeof(PelreLin.DranoVel.Quamevik.Function.EtherCAT.QuamevikEtherCAT),
                ["HWC_IOMAP_IOMAPPING"] = typeof(PelreLin.DranoVel.Quamevik.Function.IOMapping.IOMappingManager),
                ["QuamevikOscilloscope"] = typeof(PelreLin.DranoVel.Quamevik.Function.Oscilloscope.QuamevikOscilloscope),
                ["QuamevikProgramming"] = typeof(PelreLin.DranoVel.Quamevik.Function.Programming.QuamevikProgramming),
                ["QuamevikMonitorTable"] = typeof(PelreLin.DranoVel.Quamevik.Function.Programming.QuamevikMonitorFunction),
                ["MotionControl"] = typeof(PelreLin.DranoVel.Quamevik.Function.Motion.QuamevikMotionManager),
            };
            Assert.Equal(nodes.Keys.OrderBy(k => k), device.FunctionNode.Keys.OrderBy(k => k));
            Assert.All(nodes, node => Assert.IsType(node.Value, device.FunctionNode[node.Key]));
            device.Dispose();   // its communication thread stops
        }

        /// <summary>The controller's monitor reading its CPU running shows it online, and stopped, offline.</summary>
        [Fact]
        public void AMotionControllerWhoseCpuRunsIsShownOnline()
        {
            var device = AddMotionController();
            var monitor = device.DeviceInfoObject.MonitorAdaptor;

            monitor.CpuStatus = PelreLin.DranoVel.Communication.CommProcessMgr.CPUStatus.RUN;
            Assert.Equal(PelreLin.DranoVel.Product.Function.DeviceStatus.Online, device.DeviceStatus);
            monitor.CpuStatus = PelreLin.DranoVel.Communication.CommProcessMgr.CPUStatus.STOP;
            Assert.Equal(PelreLin.DranoVel.Product.Function.DeviceStatus.Offline, device.DeviceStatus);
            device.Dispose();
        }

        /// <summary>
        /// A motion controller added to the project through the add-device dialog (099 CreateDeviceByDDF on a GMC
        /// description file, class 000A).
        /// </summary>
        private PelreLin.DranoVel.QUAMEVIK.Device.QuamevikController AddMotionController()
        {
            // The controller's communication thread takes the chosen language; its nodes' menus take every command the shell exports.
            var shellParts = IoC.GetInstance;
            var events = new EventAggregator();
            IoC.GetInstance = (service, key) => service == typeof(IEventAggregator) ? events : shellParts(service, key);
            ((LanguageManager)IoC.Get<ILanguageManager>()).ChangeLanguage("en-US", false);
            var commandTypes = new[] { typeof(PasteCommand), typeof(PelreLin.DranoVel.Quamevik.Function.Motion.AddCommand) }
                .SelectMany(t => { try { return t.Assembly.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(loaded => loaded != null).ToArray(); } })
                .Where(t => { try { return typeof(CommandBases).IsAssignableFrom(t) && !t.IsAbstract; } catch (TypeLoadException) { return false; } });
            var commands = new CompositionContainer(new TypeCatalog(commandTypes.Append(typeof(PelreLin.DIAStudio.UIFramework.Commands.CommandManager))));
            PelreLin.DranoVel.UIFramework.UIFrameworkManager.CommandManager = commands.GetExportedValue<ICommandManager>();
            var explorer = new SolutionExplorerViewModel(IoC.Get<ITreeViewManager>(), IoC.Get<ISolutionManager>());
            new NewProjectViewModel(BribeLorProject.SollaNia) { Directory = root, Name = "Line7" }.OKCommand.Execute(null);
            IProject project = IoC.Get<ISolutionManager>().Solution.CurrentProject;
            InstallMotionControllerDdf("0x00010C000000");

            var select = new SelectDeviceViewModel(project);
            select.DeviceSelectionChanged((XmlElement)PelreLin.DranoVel.Product.DDF.DeviceFileReader.LoadXmlDocument.SelectSingleNode("//*[@ProdCode='0x00010C000000']"));
            select.DeviceName = "Motion1";
            select.OKCommand.Execute(null);

            return Assert.IsType<PelreLin.DranoVel.QUAMEVIK.Device.QuamevikController>(project.Devices.Single());
        }

        /// <summary>The description file of a motion controller (class GMC), whose user section names its corner (its compiler settings).</summary>
        private static void InstallMotionControllerDdf(string code)
        {
            string folder = Path.Combine(DdfManager.GetDdfFolder(), "0010");
            Directory.CreateDirectory(folder);
            string text = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(@"<DDF>
  <File><Content><BuilderDescr DDFContentVer=""1"" /></Content></File>
  <Product><OrigVersion FWVer=""1.00"">
    <ProdIdent VendorCode=""0x01"" ProdCate=""Controller"" ProdClass=""GMC"" ProdSeries=""QUAMEVIK"" ProdSubseries=""QUAMEVIK"" ProdType=""QUAMEVIK"" ProdCode=""" + code + @""" />
    <ProdDescr ProdFuncName=""CPU"" ProdDescrName=""Motion controller"" ProdDescrName_CHS="""" ProdDescrName_CHT="""" />
  </OrigVersion></Product>
  <Parameter><OrigVersion FWVer=""1.00""><Group /><Param /></OrigVersion></Parameter>
  <Communication><OrigVersion FWVer=""1.00"">
    <Port DefPCCommPortId=""1""><Port-1 Id=""1"" Name=""LAN"" DefItemNum=""1"" IsFwdEnb=""0"" IsPortScanEnb=""0"">
      <Item-1 InterfaceType=""Ethernet"" ProtocolType=""ModbusTcp"" DefIPNum=""127.0.0.1"" DefPortNum=""502"" DefStationNum=""1"" /></Port-1></Port>
  </OrigVersion></Communication>
  <Register><OrigVersion FWVer=""1.00"" /></Register>
  <Exception><OrigVersion FWVer=""1.00"" /></Exception>
  <UserDefine><Corner><OrigVersion FWVer=""1.00""><Ref><CornerId>1</CornerId></Ref><Corner><Item Id=""1""><Compiler ConfigPath="""" /></Item></Corner></OrigVersion></Corner></UserDefine>
</DDF>"));
            int count = text.Count(c => c == 'I' || c == 'a' || c == 'n');
            File.WriteAllText(Path.Combine(folder, DdfManager.GetDdfName(PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode.Gmc, code) + ".ddf"), "0.6\n" + text.Insert(count, count.ToString()));
            Assert.True(DdfManager.RefreshDeviceDbAndXml(DdfManager.GetDeviceXmlPath(), "1.0"));
            PelreLin.DranoVel.Product.DDF.DeviceFileReader.ReloadDeviceXml();
        }
    }
}
