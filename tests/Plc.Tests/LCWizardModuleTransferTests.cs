using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using DeviceSim;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.Driver;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.LCWizard;
using PelreLin.DranoVel.LCWizard.Function;
using PelreLin.DranoVel.LCWizard.Interface;
using PelreLin.DranoVel.PLC.Function.Communication;
using Xunit;
using ConnectorInterfaceType = PelreLin.DranoVel.ProjectFile.Latest.ConnectorInterfaceType;

namespace Plc.Tests
{
    /// <summary>
    /// The load-cell wizard of a module in the controller's rack, online: its requests go from 123's
    /// HWModuleManager / ASHWCommunicationManager to the controller's process manager (065's ASCommProcessMgr)
    /// and reach the module's CRs on the controller stand-in (behind the communication manager stand-in).
    /// </summary>
    public class LCWizardModuleTransferTests
    {
        private static ushort Word(AsModuleCrController controller, int sid, int address)
        {
            lock (controller.ModuleWords)
                return controller.ModuleWords.TryGetValue(Tuple.Create(1, sid, 4, address), out ushort word) ? word : (ushort)0;
        }

        private static void Set(AsModuleCrController controller, int sid, int address, params ushort[] words)
        {
            lock (controller.ModuleWords)
                for (int i = 0; i < words.Length; i++)
                    controller.ModuleWords[Tuple.Create(1, sid, 4, address + i)] = words[i];
        }

        /// <summary>The controller's communication set to the manager's driver, applied and connected (as OnlineAs does).</summary>
        internal static void Connect(PelreLin.DranoVel.PLC.AS plc, CommgrHost host, AsModuleCrController controller)
        {
            string address = "127.0.0.1:" + controller.Port;
            var driver = new CommgrDriver
            {
                DriverName = "Ethernet1", DriverId = 3, DriverType = CommgrDriverType.Ethernet, TimeOutInterval = 400, RetryCount = 1,
                NetworkAdaptor = new NetworkAdaptor(new XElement("Adaptor", new XAttribute("MACAddr", ""), new XAttribute("EthCardName", "lo"), new XAttribute("LocalIPAddr", address))),
            };
            host.AddDriver(driver, address);
            var drivers = (List<CommgrDriver>)typeof(CommgrHelper).GetField("drivers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(CommgrHelper.SharedInstance);
            drivers.RemoveAll(d => d.DriverName == driver.DriverName);
            drivers.Add(driver);
            var product = OnlineAs.ResourceOf(plc).DeviceDescription.Product;
            controller.Identification[1] = product.ProdClassCode + product.ProdCode.Remove(0, 2);
            var communication = (PlcCommunication)plc.Communication;
            communication.Setup.ConnectorInterface = ConnectorInterfaceType.COMMGR;
            var setup = communication.Setup.CommgrSetup;
            var data = setup.SetupData;
            data.DriverName = driver.DriverName;
            data.StationNumber = 1;
            data.CompleteIP = address;
            setup.SetupData = data;
            Assert.True(setup.Apply());
            Assert.True(communication.Connect());
        }

        [Fact]
        public void CalibrationStepsUploadMonitorAndBlockerReachTheModuleThroughTheControllersProcessManager()
        {
            var plc = AsPlc.NewController();
            LCWizardJoinTests.InstallLoadCellModule();
            var lc = AddModuleManager.CreateModuleByPartNumber("AS02LC-A");
            plc.HardwareConfiguration.GetModuleSettingManager().VirtualRackList.MainRack.AddModuleOnAddModuleIcon(lc);
            var wizard = plc.HardwareConfiguration.GetHWModuleManager().GetLCWizardManagerByModuleID(lc.ID);
            int sid = lc.Index;

            using (var controller = new AsModuleCrController(unitId: 1))
            using (var host = new CommgrHost())
            {
                Connect(plc, host, controller);
                Set(controller, sid, 1000, 0x1A, 1, 0x0400); // the module's ID, firmware 1.04
                Set(controller, sid, 0, 20, 2, 3);             // its settings: CH1 filter, output, points
                Set(controller, sid, 2020, 0, 0x3F80);         // the weight (1.0)

                // The wizard's parts as its manager makes them: channel 2's calibration, the module's communication.
                var groups = wizard.LCResource.AllLCParameterDicts;
                var channel = new CalibrationChannel(1, groups[3]);
                var communication = new ASLCCommunicationManager(wizard.LCResource);
                channel.TriggerChannelStepCalibrationEvent = communication.UserCommand;
                Assert.True(channel.CalibrationSteps[0].ViewNextBtnOnClick(channel.CalibrationSteps[0]));
                Assert.Equal(21, Word(controller, sid, 201));

                // Upload: the whole settings block, big-endian words.
                var upload = new ASLCCommDataInfo((ushort)wizard.LCResource.LCModuleInfo.SerialNumber, 1000, 1001, lc.ID, 0, sid, 0, 121);
                Assert.True(wizard.LCResource.LCCommunication.ModuleMethod_Upload(upload, out byte[] settings, out string message), message);
                Assert.Equal(242, settings.Length);
                Assert.Equal(new byte[] { 0, 20, 0, 2, 0, 3 }, settings.Take(6));

                // Online monitor and the blocker, as 123 calls them on the process manager (its download reaches the blocker
                // only with a CPU module in the rack; its monitor hands each pass to WPF's dispatcher, which Mono lacks).
                var manager = OnlineAs.ResourceOf(plc).Communication.ProcessManager;
                var info = new LCModuleDataInfo(0x1A, 1000, 1001, 1, sid);
                info.Add(2020, 4);
                var passes = new BlockingCollection<byte[]>();
                manager.ExeOnlineLoadCellParameter(true, info, r => passes.Add(((LCModuleDataInfo)r).LCParameterDataList[0].Raw));
                Assert.True(passes.TryTake(out byte[] weight, 5000));
                Assert.Equal(new byte[] { 0, 0, 0x3F, 0x80, 0, 0, 0, 0 }, weight);
                manager.ExeOnlineLoadCellParameter(false, info, null);
                Set(controller, sid, 121, 1);
                info.SetBlockerInfo(121, 0);
                Assert.Equal(ResultStatus.Success, manager.ExeSyncSetLoadCellBlockerClose(info).ResultStatus);
                Assert.Equal(0, Word(controller, sid, 121));

                // Another module in that slot: nothing is read or written.
                Set(controller, sid, 1000, 0x1B);
                Assert.False(wizard.LCResource.LCCommunication.ModuleMethod_Upload(upload, out settings, out message));
                Assert.False(channel.CalibrationSteps[1].ViewNextBtnOnClick(channel.CalibrationSteps[1]));
                Assert.Equal(21, Word(controller, sid, 201));
            }
        }
    }
}
