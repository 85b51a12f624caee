using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using DeviceSim;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Plc.Function.Calendar;
using PelreLin.DranoVel.Plc.Function.CardUtility;
using PelreLin.DranoVel.Plc.Function.PlcReset;
using PelreLin.DranoVel.Plc.Function.SystemErrInfo;
using PelreLin.DranoVel.Product.Function.SystemErrorInfo;
using PelreLin.DranoVel.Threading;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.Driver;
using PelreLin.DranoVel.PLC;
using PelreLin.DranoVel.PLC.Function.Communication;
using PelreLin.DranoVel.Plc.Product;
using ConnectorInterfaceType = PelreLin.DranoVel.ProjectFile.Latest.ConnectorInterfaceType;
using Xunit;

namespace Plc.Tests
{
    /// <summary>
    /// An AS controller of the project online: the controller stand-in behind the communication
    /// manager stand-in (its port 8895 is fixed), the manager's Ethernet driver as the application
    /// hears of it, and the device's own communication set to that driver, applied and connected.
    /// </summary>
    internal sealed class OnlineAs : IDisposable
    {
        private const string DriverName = "Ethernet1";

        public OnlineAs()
        {
            if (!InvokeHelper.IsSupported)
            {
                // The application takes its UI thread's context at start; here a plain one.
                SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
                InvokeHelper.Initialize();
            }
            Controller = new AsPlcController(unitId: 1);
            Host = StartManager();
            string address = "127.0.0.1:" + Controller.Port;
            var driver = new CommgrDriver
            {
                DriverName = DriverName, DriverId = 3, DriverType = CommgrDriverType.Ethernet, TimeOutInterval = 400, RetryCount = 1,
                NetworkAdaptor = new NetworkAdaptor(new XElement("Adaptor", new XAttribute("MACAddr", ""), new XAttribute("EthCardName", "lo"), new XAttribute("LocalIPAddr", address))),
            };
            try
            {
                Start(driver, address);
            }
            catch
            {
                Host.Dispose();
                Controller.Dispose();
                throw;
            }
        }

        private void Start(CommgrDriver driver, string address)
        {
            // The manager reports its drivers in its driver file, which the application's view of it (CommgrHelper) reads.
            Host.AddDriver(driver, address);

            Plc = AsPlc.NewController();
            Plc.Name = "PLC1";
            var product = Resource.DeviceDescription.Product;
            Controller.Identification[1] = product.ProdClassCode + product.ProdCode.Remove(0, 2);

            // The communication setting of the device, as a saved project brings it.
            Communication.Setup.ConnectorInterface = ConnectorInterfaceType.COMMGR;
            var setup = Communication.Setup.CommgrSetup;
            var data = setup.SetupData;
            data.DriverName = DriverName;
            data.StationNumber = 1;
            data.CompleteIP = address;
            setup.SetupData = data;
            Assert.True(setup.Apply());
            Assert.True(Communication.Connect());
        }

        public AsPlcController Controller { get; }

        public CommgrHost Host { get; }

        public AS Plc { get; private set; }

        public PlcCommunication Communication => (PlcCommunication)Plc.Communication;

        /// <summary>The resource the device hands its function nodes.</summary>
        public IPlcResource Resource => Plc.SystemInfoManger.PlcResource;

        /// <summary>The resource a device hands its function nodes.</summary>
        public static PlcResource ResourceOf(AS plc) => (PlcResource)plc.SystemInfoManger.PlcResource;

        /// <summary>The manager's port is shared with other test runs: wait for it.</summary>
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

        public void Dispose()
        {
            Communication.Disconnect();
            Communication.Dispose();
            Host.Dispose();
            Controller.Dispose();
        }
    }

    /// <summary>
    /// The "System &amp; Error Information" node of an AS controller: the readers its pane creates
    /// (PlcSystemInfo, PlcLogInfo) read the controller's system data and error log.
    /// </summary>
    public class SystemInfoTests
    {
        [Fact]
        public void ThePaneShowsTheControllersSystemDataAndErrorLog()
        {
            using (var online = new OnlineAs())
            {
                online.Controller.Firmware = 0x0312;
                online.Controller.Label = "Line 4";
                online.Controller.Mac = new byte[] { 0x00, 0x18, 0x23, 0x0A, 0x0B, 0x0C };
                // rack 1, slot 2, module 0x6001, error 0x001A, 2024-02-29 13:45:30
                online.Controller.ErrorLog.Add(new byte[] { 1, 2, 0x01, 0x60, 0x1A, 0x00, 0x24, 0x02, 0x29, 0x13, 0x45, 0x30 });
                var manager = online.Plc.SystemInfoManger;
                Assert.Same(manager, online.Plc.FunctionNode[manager.Name]);

                var systemInfo = new PlcSystemInfo(manager.PlcResource);
                var logInfo = new PlcLogInfo(manager.PlcResource);
                List<Dictionary<string, string>> shown = null;
                List<ErrorItem> errors = null;
                List<LogItem> statusLog = null;
                systemInfo.plcSystemData = (answered, headers, groups) => { if (answered) shown = groups; };
                logInfo.plcErrLogInfo = (connected, items, modules) => { if (connected) errors = items; };
                logInfo.plcProgramLogInfo = (connected, items) => { };
                logInfo.plcStatusLogInfo = (connected, items) => { if (connected) statusLog = items; };

                systemInfo.GetPLCInfo(true);
                logInfo.GetPLCInfo(true);

                Assert.True(SpinWait.SpinUntil(() => shown != null && statusLog != null, 10000));
                Assert.Equal("3.12", shown[0]["CMS_SystemErrorInfo_VERSION"]);
                Assert.Equal("Line 4", shown[0]["CMS_SystemErrorInfo_LABEL"]);
                Assert.Equal("00-18-23-0A-0B-0C", shown[0]["CMS_SystemErrorInfo_MAC"]);
                Assert.Equal("CMS_SystemErrorInfo_UNLOCK", shown[2]["CMS_SystemErrorInfo_LOCKED"]);
                var error = Assert.Single(errors);
                Assert.Equal("16# 001A", error.ErrorCode);
                Assert.Equal("6001", error.DeviceID);
                Assert.Equal("2024-02-29 13:45:30", error.ErrorTime);
                Assert.Empty(statusLog);
            }
        }
    }
}
