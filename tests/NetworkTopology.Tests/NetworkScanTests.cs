using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows;
using System.Xml.Linq;
using DeviceSim;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.Driver;
using PelreLin.DranoVel.Communication.UI.Setup;
using PelreLin.DranoVel.Configuration.NetworkTopology.Designer;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using Xunit;

namespace NetworkTopology.Tests
{
    /// <summary>
    /// The network scan of the topology's toolbar (NetworkTopologyDesignerToolBarViewModel.OnNWScan builds
    /// NetworkScanView, whose NetworkScanViewModel offers the communication manager's Ethernet drivers).
    /// The scan itself goes out from the chosen driver's network adaptor only when that adaptor is up
    /// (EthernetIPScanCommgrSetup.ValidateDriver); Linux reports the loopback adaptor's state as unknown.
    /// </summary>
    public class NetworkScanTests
    {
        private class NoTexts : PelreLin.DranoVel.UIFramework.Globalization.ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        /// <summary>The user: every message box shown is kept and answered with OK.</summary>
        private class User : RealProxy
        {
            public readonly List<object[]> Shown = new List<object[]>();
            public User() : base(typeof(IMessageBoxService)) { }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                Shown.Add(call.Args);
                return new ReturnMessage(MessageBoxResult.OK, null, 0, call.LogicalCallContext, call);
            }
        }

        private static CommgrDriver Driver(string name, ushort id, CommgrDriverType type, string adaptorIp = null) => new CommgrDriver
        {
            DriverName = name, DriverId = id, DriverType = type, TimeOutInterval = 100, RetryCount = 1,
            NetworkAdaptor = adaptorIp == null ? null : new NetworkAdaptor(new XElement("Adaptor", new XAttribute("MACAddr", ""), new XAttribute("EthCardName", "eth9"), new XAttribute("LocalIPAddr", adaptorIp))),
        };

        // The scan dialog offers the manager's Ethernet drivers (as the manager reports them in its driver file);
        // a driver whose adaptor the computer does not have is refused with a warning before anything is sent.
        [Fact]
        public void TheDialogOffersTheManagersEthernetDriverAndRefusesAnAdaptorThatIsNotThere()
        {
            var languageManager = new PelreLin.DIAStudio.UIFramework.Globalization.LanguageManager();
            languageManager.AddResource(new NoTexts());
            languageManager.ChangeLanguage("en-US", false);
            UIFrameworkManager.LanguageManager = languageManager;
            var user = new User();
            MessageBoxService.InitialMessageBoxService((IMessageBoxService)user.GetTransparentProxy());
            using (var host = new CommgrHost())
            {
                host.AddDriver(Driver("Ethernet1", 3, CommgrDriverType.Ethernet, "127.0.0.9"));
                host.AddDriver(Driver("COM3", 4, CommgrDriverType.Serial));

                var scan = new NetworkScanView().ViewModel;
                var setting = (CommgrEipScanViewModel)scan.CommgrSettingView.DataContext;
                Assert.Equal(new[] { "Ethernet1" }, setting.SupportedDriverNames);
                Assert.Equal("Ethernet1", setting.CurrentDriverName);

                scan.StartScanCommand.Execute(null);

                var warning = Assert.Single(user.Shown);
                Assert.Equal(UIFrameworkManager.LanguageManager.GetString("COM_DRIVER_OR_NETWROK_ADAPTER_FAIL"), warning[0]);
                Assert.Equal(MessageBoxImage.Warning, warning[4]);
                Assert.True(scan.IsTableViewEnabled);
                Assert.False(scan.IsWaitIndicatorVisible);
                Assert.Empty(scan.DeviceScannedInfos);
            }
        }
    }
}
