using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows;
using DeviceSim;
using PelreLin.DranoVel.Communication.Setup.Modbus;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Device.General.Communication.Spec;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Tc;
using PelreLin.DranoVel.Tc.Function;
using PelreLin.DranoVel.Tc.Function.Communication;
using PelreLin.DranoVel.Tc.Function.Parameter;
using PelreLin.DranoVel.Tc.Function.Tool;
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureMonitor;
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Models;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Tc.Product;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using Xunit;

namespace DeviceFamilies.Tests
{
    /// <summary>
    /// Temperature controller (159) jobs through its function nodes and TcCommunication, against a
    /// Modbus TCP controller on 127.0.0.1 (the test's spec gives the link an Ethernet port).
    /// </summary>
    public class TempControllerTests
    {
        private class EthernetSpec : GeneralCommunicationSpec, ITcCommunicationSpec
        {
            public EthernetSpec(int port) : base(1, "127.0.0.1", port) { }
            public IModbusSerialPortSpec StandardSpec => null;
        }

        private class Resource : ITcToolsResource, ITcCommunicationResource, ITcParameterSettingResource
        {
            public object DeviceID => "TC1";
            public string DeviceName => "TC1";
            public string FirmwareVersion => string.Empty;
            public IDeviceDescription DeviceDescription { get; set; }
            public string DeviceDirectory => string.Empty;
            public ITcParameterSetting ParameterSetting { get; set; }
            public ITcCommunication Communication { get; set; }
            public TcDeviceType DeviceType => TcDeviceType.DTC1000;
            public bool IsCPU => true;
            public bool IsOnLine { get; set; }
            public bool IsOscilloscopeCapturing => false;
            public void ShowErrorMessage(string errorMessage, string functionName) { }
            public void ShowWarningMessage(string warningMessage, string functionName) { }
            public void ShowInfoMessage(string infoMessage, string functionName) { }
            public event EventHandler DeviceNameChanged { add { } remove { } }
            public event EventHandler OnlineChanged { add { } remove { } }
            public CommunicationInfo ReadCommunicationInfo() => null;
            public System.Xml.Linq.XElement ReadParameterData() => DeviceDescription.ReadParameterData();
        }

        /// <summary>The controller's description file, found as the program finds it in its device data folder.</summary>
        private static IDeviceDescription Description()
        {
            Assert.True(DdfManager.RefreshDeviceDbAndXml(DdfManager.GetDeviceXmlPath(), "1.0"));
            return DeviceDescription.CreateDDFByFullProductCode("02", "0x000000041000", "1.00");
        }

        /// <summary>The DDF parameter (a decimal word) at the address, as TcParameterSetting builds it.</summary>
        private static TcParameter Parameter(int address)
        {
            var source = new System.Xml.Linq.XElement("Param", new System.Xml.Linq.XAttribute("Description", "P" + address),
                new System.Xml.Linq.XAttribute("Type", "s16"), new System.Xml.Linq.XAttribute("Size", "1"), new System.Xml.Linq.XAttribute("FieldType", "3"),
                new System.Xml.Linq.XAttribute("Address", address.ToString("X4")), new System.Xml.Linq.XAttribute("Default", "0"),
                new System.Xml.Linq.XAttribute("Minimum", "0"), new System.Xml.Linq.XAttribute("Maximum", "0x7FFF"));
            return new TcParameter(0, "TC", "1.00", new TcParameterGroup("G" + address, "1.00", null), source);
        }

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

        static TempControllerTests()
        {
            // WPF registers the pack scheme of the tree icons' addresses when it starts; Mono has no WPF.
            if (!UriParser.IsKnownScheme("pack"))
            {
                UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);
            }
            var languageManager = new PelreLin.DIAStudio.UIFramework.Globalization.LanguageManager();
            languageManager.AddResource(new NoTexts());
            languageManager.ChangeLanguage("en-US", false);
            UIFrameworkManager.LanguageManager = languageManager;
            UIFrameworkManager.ErrorListManager = new PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListManager();
            MessageBoxService.InitialMessageBoxService((IMessageBoxService)User.Instance.GetTransparentProxy());
        }

        private static Resource Connect(TempController controller, IDeviceDescription description = null)
        {
            var resource = new Resource { DeviceDescription = description };
            var communication = new TcCommunication(resource, new EthernetSpec(controller.Port));
            // What the communication settings window does when the user applies the Ethernet setup.
            Assert.True(communication.Setup.EthernetSetup.Apply());
            resource.Communication = communication;
            Assert.True(resource.Communication.Connect());
            return resource;
        }

        [Fact]
        public void StationNumberSync_TheToolsNodeTurnsTheControllersSyncFlagOnAndOff()
        {
            using (var controller = new TempController())
            {
                var resource = Connect(controller);
                var tools = new TcTools(resource);
                var root = TreeNodeItem.Create("TC1");
                tools.AppendTreeNode(root);
                var sync = root.Nodes[0].Nodes.Single(n => n.Key == "CMS_TC_SYNC_STATION_NO");

                sync.DoubleClick();
                Assert.Equal(1, controller[0x1022]);
                sync.DoubleClick();
                Assert.Equal(0, controller[0x1022]);
                resource.Communication.Disconnect();
            }
        }

        [Fact]
        public void RunStop_TheControllerRunsAndItsStatusLampsReachTheCommunicationsEvents()
        {
            using (var controller = new TempController())
            {
                controller[TempController.PresentValue] = 250;
                controller[TempController.SetValue] = 300;
                var resource = Connect(controller);
                var communication = (TcCommunication)resource.Communication;
                Assert.Equal(VerifyDeviceResultType.Matched, communication.VerifyConnectedDevice());
                var lamps = new List<LEDStatus>();
                short? lampWord = null;
                communication.LEDStatusChange += lamps.Add;
                communication.ValueChange += value => lampWord = value;

                Assert.True(communication.SetRunStopCommand(ProgramStatus.RUN));
                Assert.True(communication.ReadDeviceStatus(out DeviceStatus status, out bool hasError, out _, out _, out _));
                Assert.Equal(DeviceStatus.RUN, status);
                Assert.False(hasError);
                Assert.Equal((short)9, lampWord);

                Assert.True(communication.SetRunStopCommand(ProgramStatus.STOP));
                Assert.True(communication.ReadDeviceStatus(out status, out _, out _, out _, out _));
                Assert.Equal(DeviceStatus.STOP, status);
                Assert.Equal(new List<LEDStatus> { LEDStatus.RUN, LEDStatus.STOP }, lamps);
                communication.Disconnect();
            }
        }

        [Fact]
        public void TemperatureMonitor_ItemsReadThePresentValueAndWriteTheSetValue()
        {
            using (var controller = new TempController())
            {
                controller[TempController.PresentValue] = 253;
                var resource = Connect(controller);
                resource.IsOnLine = true;
                var pv = new TcTemperatureMonitorItem(Parameter(TempController.PresentValue), resource.Communication);
                var sv = new TcTemperatureMonitorItem(Parameter(TempController.SetValue), resource.Communication);

                Assert.Equal("253", pv.UploadValue(resource));
                Assert.True(sv.DownloadValue(300, resource));
                Assert.Equal(300, controller[TempController.SetValue]);
                resource.Communication.Disconnect();
            }
        }

        [Fact]
        public void AutoTuning_TheMonitorsTuningItemStartsItAndReadsItsEnd()
        {
            using (var controller = new TempController())
            {
                var resource = Connect(controller);
                resource.IsOnLine = true;
                var autoTuning = new TcTemperatureMonitorItem(Parameter(TempController.AutoTuning), resource.Communication);

                Assert.True(autoTuning.DownloadValue(1, resource));
                Assert.Equal("1", autoTuning.UploadValue(resource));
                // As the monitor's tuning task does: poll until the controller ends the tuning.
                Assert.True(System.Threading.SpinWait.SpinUntil(() => autoTuning.UploadValue(resource) == "0", 5000));
                resource.Communication.Disconnect();
            }
        }

        [Fact]
        public void Parameters_TheSettingReadsTheControllersValuesAndWritesTheEditedOne()
        {
            using (var controller = new TempController())
            {
                controller[TempController.SetValue] = 300;
                var resource = Connect(controller, Description());
                Assert.Equal(VerifyDeviceResultType.Matched, resource.Communication.VerifyConnectedDevice());
                var setting = new TcParameterSetting(resource);
                var sv = setting.GetParameterByAddress(TempController.SetValue);

                Assert.True(setting.GetValue(new[] { sv })[sv]);
                Assert.Equal("300", sv.ValueText);
                sv.BufferValueText = "275";
                Assert.True(setting.SetValue(new[] { sv })[sv]);
                Assert.Equal(275, controller[TempController.SetValue]);
                resource.Communication.Disconnect();
            }
        }

        [Fact]
        public void Parameters_AReadOnlyParameterIsNotWritten()
        {
            using (var controller = new TempController())
            {
                var resource = Connect(controller, Description());
                resource.Communication.VerifyConnectedDevice();
                var setting = new TcParameterSetting(resource);
                var pv = setting.GetParameterByAddress(TempController.PresentValue);

                pv.BufferValueText = "1";
                Assert.False(setting.SetValue(new[] { pv })[pv]);
                Assert.Equal(0, controller[TempController.PresentValue]);
                resource.Communication.Disconnect();
            }
        }

        [Fact]
        public void ProgramPlan_ThePlanDrawsThePatternReadFromTheControllerAndItsEditIsWritten()
        {
            using (var controller = new TempController())
            {
                // Pattern 0 runs steps 0 and 1 once (100 for 60 s, then 200 for 120 s) and ends.
                controller[0x1040] = 1;
                controller[0x1060] = 8;
                controller[0x2000] = 100;
                controller[0x2080] = 60;
                controller[0x2001] = 200;
                controller[0x2081] = 120;
                var resource = Connect(controller, Description());
                resource.Communication.VerifyConnectedDevice();
                var setting = new TcParameterSetting(resource);
                resource.ParameterSetting = setting;
                Assert.All(setting.GetValue(setting.GetAllParameters(setting)).Values, Assert.True);

                var plan = new TcProgramPlanManager(resource);
                string[] Chart() => plan.DataSource.Rows.Cast<System.Data.DataRow>()
                    .Select(r => ((DateTime)r[0]).TimeOfDay.TotalSeconds + ":" + r[1]).ToArray();
                Assert.Equal(new[] { "0:100", "60:100", "180:200", "182:200" }, Chart());

                plan.Items.First().StepItems[1].GoalTemperture = "250";
                Assert.Equal(new[] { "0:100", "60:100", "180:250", "182:250" }, Chart());
                var temperature = setting.GetParameterByAddress(0x2001);
                Assert.True(setting.SetValue(new[] { temperature })[temperature]);
                Assert.Equal(250, controller[0x2001]);
                resource.Communication.Disconnect();
            }
        }

        [Fact]
        public void Verify_AnotherProductOnTheLinkIsNotMatched()
        {
            using (var controller = new TempController(productClass: 1))
            {
                var resource = Connect(controller);
                Assert.Equal(VerifyDeviceResultType.NotMatched, resource.Communication.VerifyConnectedDevice());
                resource.Communication.Disconnect();
            }
        }
    }
}
