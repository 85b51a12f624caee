using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Windows;
using DeviceSim;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.Driver;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Tc.Device;
using PelreLin.DranoVel.Tc.Function;
using PelreLin.DranoVel.Tc.Function.Communication;
using PelreLin.DranoVel.Tc.Function.Parameter;
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureMonitor;
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.ViewModels;
using PelreLin.DranoVel.Tc.Product;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using ConnectorInterfaceType = PelreLin.DranoVel.ProjectFile.Latest.ConnectorInterfaceType;
using Xunit;

namespace DeviceFamilies.Tests
{
    /// <summary>
    /// The temperature controller (159) as the project creates it from its description file
    /// (TcDevice), its function nodes and the items they make, against the controller stand-in
    /// (Modbus TCP on 127.0.0.1) behind the communication manager stand-in: the device's serial-only
    /// communication reaches it through the manager's Ethernet driver, as its setting window applies it.
    /// </summary>
    public class TempControllerTests : IDisposable
    {
        private const string DriverName = "Ethernet1";
        private TempController controller;
        private CommgrHost host;
        private TcDevice device;

        /// <summary>The user, who answers every message box with OK.</summary>
        private class User : RealProxy
        {
            public static readonly User Instance = new User();
            private User() : base(typeof(IMessageBoxService)) { }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                return new ReturnMessage(MessageBoxResult.OK, null, 0, call.LogicalCallContext, call);
            }
        }

        private class NoTexts : PelreLin.DranoVel.UIFramework.Globalization.ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        /// <summary>
        /// The program's commands, each made when a menu first asks for it. Kept by the test: the shell's
        /// CommandManager takes them from the MEF container its WPF bootstrapper composes.
        /// </summary>
        private class CommandList : PelreLin.DranoVel.UIFramework.Commands.ICommandManager
        {
            private readonly Dictionary<Type, PelreLin.DranoVel.UIFramework.Commands.CommandViewModel> commands = new Dictionary<Type, PelreLin.DranoVel.UIFramework.Commands.CommandViewModel>();
            public IEnumerable<PelreLin.DranoVel.UIFramework.Commands.CommandViewModel> Commands => commands.Values;
            public PelreLin.DranoVel.UIFramework.Commands.CommandViewModel GetCommand(Type commandType) =>
                commands.TryGetValue(commandType, out var command) ? command : commands[commandType] = (PelreLin.DranoVel.UIFramework.Commands.CommandViewModel)Activator.CreateInstance(commandType, true);
            public void Save(string fullPath) { }
            public void AppendXml(System.Xml.Linq.XElement source) { }
            public void Open(string fullPath) { }
            public void LoadXml(System.Xml.Linq.XElement xmlCommands) { }
        }

        static TempControllerTests()
        {
            // The application the device's online step and the monitor post their view updates to.
            if (Application.Current == null)
            {
                new Application();
            }
            var languageManager = new PelreLin.DIAStudio.UIFramework.Globalization.LanguageManager();
            languageManager.AddResource(new NoTexts());
            languageManager.ChangeLanguage("en-US", false);
            UIFrameworkManager.LanguageManager = languageManager;
            UIFrameworkManager.CommandManager = new CommandList();
            UIFrameworkManager.ErrorListManager = new PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListManager();
            MessageBoxService.InitialMessageBoxService((IMessageBoxService)User.Instance.GetTransparentProxy());
            // The device index of the description files in the device data folder, as the installer builds it.
            Assert.True(DdfManager.RefreshDeviceDbAndXml(DdfManager.GetDeviceXmlPath(), "1.0"));
        }

        /// <summary>The manager's port is fixed: wait for another run to free it.</summary>
        private static CommgrHost StartManager()
        {
            for (int i = 0; ; i++)
            {
                try
                {
                    return new CommgrHost();
                }
                catch (SocketException) when (i < 120)
                {
                    Thread.Sleep(500);
                }
            }
        }

        /// <summary>
        /// The controller the project's "add device" makes from its description file, its communication
        /// set to the manager's driver that reaches the stand-in, applied, connected and verified.
        /// </summary>
        private TcDevice Open(TempController controller, VerifyDeviceResultType verified = VerifyDeviceResultType.Matched)
        {
            this.controller = controller;
            host = StartManager();
            string address = "127.0.0.1:" + controller.Port;
            host.AddDriver(new CommgrDriver { DriverName = DriverName, DriverId = 3, DriverType = CommgrDriverType.Ethernet, TimeOutInterval = 400, RetryCount = 1 }, address);

            device = Assert.IsType<TcDevice>(PelreLin.DranoVel.DranoVel.Common.Device.DeviceCommonFunctionManager.CreateDeviceByDDF("0002", "0x000000041000", "1.00"));
            device.Name = "TC1";
            // The project tree shows the device's nodes.
            _ = device.DeviceTreeNode;
            var communication = Assert.IsType<TcCommunication>(device.Communication);
            communication.Setup.ConnectorInterface = ConnectorInterfaceType.COMMGR;
            var setup = communication.Setup.CommgrSetup;
            var data = setup.SetupData;
            data.DriverName = DriverName;
            data.StationNumber = 1;
            data.CompleteIP = address;
            setup.SetupData = data;
            Assert.True(setup.Apply());
            Assert.True(communication.Connect());
            Assert.Equal(verified, communication.VerifyConnectedDevice());
            return device;
        }

        public void Dispose()
        {
            try
            {
                device?.Dispose();
            }
            finally
            {
                host?.Dispose();
                controller?.Dispose();
            }
        }

        /// <summary>
        /// The device online, as its monitor's items ask it when they read. Kept by the test: the device's
        /// Online posts its online icon to the WPF dispatcher, whose BeginInvoke Mono's WindowsBase does not implement.
        /// </summary>
        private class Online : RealProxy
        {
            public Online() : base(typeof(ITcTemperatureMonitorResource)) { }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var returnType = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                object result = call.MethodName == "get_IsOnLine" ? true
                    : returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
            public static ITcTemperatureMonitorResource Device => (ITcTemperatureMonitorResource)new Online().GetTransparentProxy();
        }

        private static IEnumerable<ITreeNodeItem> Nodes(ITreeNodeItem node) => new[] { node }.Concat(node.Nodes.SelectMany(Nodes));

        /// <summary>
        /// The shell's layout, which keeps the document panels it is given. Kept by the test: the
        /// program's LayoutManager docks each panel into the DockLayoutManager of the shell's WPF window.
        /// </summary>
        private class Layout : RealProxy
        {
            public readonly List<FrameworkElement> Documents = new List<FrameworkElement>();
            public Layout() : base(typeof(PelreLin.DranoVel.UIFramework.Modules.Layout.ILayoutManager)) { }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var returnType = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                object result = returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
                if (call.MethodName == "AddDocumentPanel")
                {
                    Documents.Add((FrameworkElement)call.Args[0]);
                    result = true;
                }
                else if (call.MethodName == "get_Layouts")
                {
                    result = new PelreLin.DranoVel.UIFramework.Modules.Layout.ILayout[0];
                }
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>The program plan's chart and table, as its tree node opens them in a document panel.</summary>
        private static (TcProgramPlanChartViewModel Chart, TcProgramPlanGridViewModel Table) ProgramPlan(TcDevice device)
        {
            var layout = new Layout();
            UIFrameworkManager.LayoutManager = (PelreLin.DranoVel.UIFramework.Modules.Layout.ILayoutManager)layout.GetTransparentProxy();
            Nodes(device.DeviceTreeNode).Single(n => n.Key == "CMS_TEMPERATURE_PROGRAM_PLAN").DoubleClick();
            var panel = Assert.IsType<TcTemperatureProgramPlanningViewModel>(Assert.Single(layout.Documents).DataContext);
            return ((TcProgramPlanChartViewModel)((FrameworkElement)panel.TcProgramPlanChartView).DataContext,
                (TcProgramPlanGridViewModel)((FrameworkElement)panel.TcProgramPlanGridView).DataContext);
        }

        [Fact]
        public void StationNumberSync_TheToolsNodeTurnsTheControllersSyncFlagOnAndOff()
        {
            var controller = new TempController();
            var device = Open(controller);
            var sync = Nodes(device.DeviceTreeNode).Single(n => n.Key == "CMS_TC_SYNC_STATION_NO");

            sync.DoubleClick();
            Assert.Equal(1, controller[0x1022]);
            sync.DoubleClick();
            Assert.Equal(0, controller[0x1022]);
        }

        [Fact]
        public void RunStop_TheControllerRunsAndItsStatusLampsReachTheCommunicationsEvents()
        {
            var controller = new TempController();
            controller[TempController.PresentValue] = 250;
            controller[TempController.SetValue] = 300;
            var device = Open(controller);
            var communication = (TcCommunication)device.Communication;
            var lamps = new List<LEDStatus>();
            short? lampWord = null;
            communication.LEDStatusChange += lamps.Add;
            communication.ValueChange += value => lampWord = value;

            // The device's Run and Stop commands, each confirmed by the user.
            device.Run();
            Assert.True(communication.ReadDeviceStatus(out DeviceStatus status, out bool hasError, out _, out _, out _));
            Assert.Equal(DeviceStatus.RUN, status);
            Assert.False(hasError);
            Assert.Equal((short)9, lampWord);

            device.Stop();
            Assert.True(communication.ReadDeviceStatus(out status, out _, out _, out _, out _));
            Assert.Equal(DeviceStatus.STOP, status);
            Assert.Equal(new List<LEDStatus> { LEDStatus.RUN, LEDStatus.STOP }, lamps);
        }

        /// <summary>
        /// A monitor item on the device's parameter at the address, as the monitor's item manager makes it.
        /// Made by the test: the manager is not made here, as the description file lacks the monitor's
        /// device-information parameters (0x1071 station number, 0x102F firmware version) that it takes first.
        /// </summary>
        private static TcTemperatureMonitorItem MonitorItem(TcDevice device, int address) =>
            new TcTemperatureMonitorItem(device.ParameterSetting.GetParameterByAddress(address), (ITcCommunication)device.Communication);

        [Fact]
        public void TemperatureMonitor_ItemsReadThePresentValueAndWriteTheSetValue()
        {
            var controller = new TempController();
            controller[TempController.PresentValue] = 253;
            var device = Open(controller);
            var pv = MonitorItem(device, TempController.PresentValue);
            var sv = MonitorItem(device, TempController.SetValue);

            Assert.Equal("253", pv.UploadValue(Online.Device));
            Assert.True(sv.DownloadValue(300, Online.Device));
            Assert.Equal(300, controller[TempController.SetValue]);
        }

        /// <summary>The auto-tuning flag (a coil), as the monitor's tuning item reads it; the description file has no parameter for it.</summary>
        private static TcParameter AutoTuningParameter()
        {
            var source = new System.Xml.Linq.XElement("Param", new System.Xml.Linq.XAttribute("Description", "AT"),
                new System.Xml.Linq.XAttribute("Type", "s16"), new System.Xml.Linq.XAttribute("Size", "1"), new System.Xml.Linq.XAttribute("FieldType", "3"),
                new System.Xml.Linq.XAttribute("Address", TempController.AutoTuning.ToString("X4")), new System.Xml.Linq.XAttribute("Default", "0"),
                new System.Xml.Linq.XAttribute("Minimum", "0"), new System.Xml.Linq.XAttribute("Maximum", "1"));
            return new TcParameter(0, "TC", "1.00", new TcParameterGroup("AT", "1.00", null), source);
        }

        [Fact]
        public void AutoTuning_TheMonitorsTuningItemStartsItAndReadsItsEnd()
        {
            var controller = new TempController();
            var device = Open(controller);
            var autoTuning = new TcTemperatureMonitorItem(AutoTuningParameter(), (ITcCommunication)device.Communication);

            Assert.True(autoTuning.DownloadValue(1, Online.Device));
            Assert.Equal("1", autoTuning.UploadValue(Online.Device));
            // As the monitor's tuning task does: poll until the controller ends the tuning.
            Assert.True(SpinWait.SpinUntil(() => autoTuning.UploadValue(Online.Device) == "0", 5000));
        }

        [Fact]
        public void Parameters_TheSettingReadsTheControllersValuesAndWritesTheEditedOne()
        {
            var controller = new TempController();
            controller[TempController.SetValue] = 300;
            var device = Open(controller);
            var setting = (TcParameterSetting)device.ParameterSetting;
            var sv = setting.GetParameterByAddress(TempController.SetValue);

            Assert.True(setting.GetValue(new[] { sv })[sv]);
            Assert.Equal("300", sv.ValueText);
            sv.BufferValueText = "275";
            Assert.True(setting.SetValue(new[] { sv })[sv]);
            Assert.Equal(275, controller[TempController.SetValue]);
        }

        [Fact]
        public void Parameters_AReadOnlyParameterIsNotWritten()
        {
            var controller = new TempController();
            var device = Open(controller);
            var setting = (TcParameterSetting)device.ParameterSetting;
            var pv = setting.GetParameterByAddress(TempController.PresentValue);

            pv.BufferValueText = "1";
            Assert.False(setting.SetValue(new[] { pv })[pv]);
            Assert.Equal(0, controller[TempController.PresentValue]);
        }

        /// <summary>A parameter of the description file with these limits and attributes, as the setting makes each one.</summary>
        private static TcParameter DescriptionFileParameter(string type, string fieldAttribute, string defaultValue, string minimum, string maximum)
        {
            var source = new System.Xml.Linq.XElement("Param", new System.Xml.Linq.XAttribute("Description", "P"),
                new System.Xml.Linq.XAttribute("Type", type), new System.Xml.Linq.XAttribute("Size", "1"), new System.Xml.Linq.XAttribute("FieldType", "3"),
                new System.Xml.Linq.XAttribute("Address", "1005"), new System.Xml.Linq.XAttribute("FieldAttribute", fieldAttribute),
                new System.Xml.Linq.XAttribute("Default", defaultValue), new System.Xml.Linq.XAttribute("Minimum", minimum), new System.Xml.Linq.XAttribute("Maximum", maximum));
            return new TcParameter(0, "TC", "1.00", new TcParameterGroup("P", "1.00", null), source);
        }

        [Fact]
        public void Parameters_AReferenceDefaultNamingAnotherParametersMaximumIsRead()
        {
            var parameter = DescriptionFileParameter("s16", "0008", "P00-02.Max", "0", "100");

            var reference = Assert.Single(parameter.Configure.ReferenceParameterList);
            Assert.Equal("P00-02", reference.BeReferencedParamId);
            Assert.Equal(PelreLin.DranoVel.Product.Function.Parameter.ValueItem.Max, reference.BeReferencedValueItem);
        }

        [Fact]
        public void Parameters_DescriptionFileDecimalsAreReadWithAPointUnderACommaCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                var parameter = DescriptionFileParameter("fl32", "0000", "1.5", "0.5", "10.5");

                Assert.Equal(new[] { 1.5, 0.5, 10.5 }, new[] { parameter.Configure.Default, parameter.Configure.Minimum, parameter.Configure.Maximum });
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ProgramPlan_ThePlanDrawsThePatternReadFromTheControllerAndItsEditIsWritten()
        {
            var controller = new TempController();
            // Pattern 0 runs steps 0 and 1 once (10.0 for 60 s, then 20.0 for 120 s: the device shows one decimal place) and ends.
            controller[0x1040] = 1;
            controller[0x1060] = 8;
            controller[0x2000] = 100;
            controller[0x2080] = 60;
            controller[0x2001] = 200;
            controller[0x2081] = 120;
            var device = Open(controller);
            var setting = (TcParameterSetting)device.ParameterSetting;
            Assert.All(setting.GetValue(setting.GetAllParameters(setting)).Values, Assert.True);

            var plan = ProgramPlan(device);
            string[] Chart() => plan.Chart.DataSource.Rows.Cast<System.Data.DataRow>()
                .Select(r => ((DateTime)r[0]).TimeOfDay.TotalSeconds + ":" + r[1]).ToArray();
            Assert.Equal(new[] { "0:10", "60:10", "180:20", "182:20" }, Chart());

            plan.Table.Items.First().StepItems[1].GoalTemperture = "25";
            Assert.Equal(new[] { "0:10", "60:10", "180:25", "182:25" }, Chart());
            var temperature = setting.GetParameterByAddress(0x2001);
            Assert.True(setting.SetValue(new[] { temperature })[temperature]);
            Assert.Equal(250, controller[0x2001]);
        }

        [Fact]
        public void Verify_AnotherProductOnTheLinkIsNotMatched()
        {
            Open(new TempController(productClass: 1), VerifyDeviceResultType.NotMatched);
        }
    }
}
