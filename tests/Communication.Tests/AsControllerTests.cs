using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using DeviceSim;
using PelreLin.DranoVel.Communication.AsCommProcessMgr;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Driver;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Communication.ScopeProtocol.ExtendedMonitor;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Communication.Setup.Commgr;
using Xunit;

namespace Communication.Tests
{
    /// <summary>
    /// The AS controller's communication manager (065) behind the communication manager host,
    /// driven as the monitor (072) drives it.
    /// </summary>
    [Collection("Communication manager port 8895")]
    public class AsControllerTests
    {
        private class ControllerLink : IProcessManagerConfiguration
        {
            public ControllerLink(IModbusSetup setup) { ModbusSetup = setup; }
            public int SlaveID => 1;
            public ushort SerialNumber => 0;
            public IModbusSetup ModbusSetup { get; }
            public bool IsCommgrInstalled => true;
            public bool IsCommgrRunning => true;
            public bool IsDeviceMatched => true;
            public string CustomDeviceName => "AS";
            public ExtMonDataTypeConfig ExtMonDataTypeConfig => null;
            public event EventHandler Connected { add { } remove { } }
            public event Action CommgrConnected { add { } remove { } }
            public event Action CommgrDisconnected { add { } remove { } }
            public event Action<bool> DeviceMatchedResultChanged { add { } remove { } }
            public bool CheckDeviceMatched() => true;
            public VerifyCommgrResultType VerifyCommgrCommunication() => VerifyCommgrResultType.VERIFY_COMM_OK;
        }

        /// <summary>
        /// The setup the application applies for a controller at the address, on the host's driver.
        /// </summary>
        private static ModbusCommgrSetup Apply(CommgrHost host, string address)
        {
            host.AddDriver(new CommgrDriver { DriverName = "Ethernet1", DriverId = 3, DriverType = CommgrDriverType.Ethernet, TimeOutInterval = 400, RetryCount = 1 }, address);
            var setup = ModbusCommgrSetup.CreateWithHelper(host);
            var data = setup.SetupData;
            data.DriverName = "Ethernet1";
            data.StationNumber = 1;
            data.CompleteIP = address;
            setup.SetupData = data;
            Assert.True(setup.Apply());
            return setup;
        }

        private static RegisterDataInfo Word(string name, short value)
        {
            var register = new RegisterDataInfo { RegisterName = name };
            register.setRegisterValueInt(value);
            return register;
        }

        [Fact]
        public void Monitor_WritesRegistersOfTheControllerAndReadsThemBack()
        {
            using (var controller = new AsMonitorController(unitId: 1))
            using (var host = new CommgrHost())
            {
                var setup = Apply(host, "127.0.0.1:" + controller.Port);
                setup.ModbusComm.Connect();
                var manager = new ASCommProcessMgr(new ControllerLink(setup));
                var monitor = new MonitorAdaptor { CommunicationProcessMgr = manager };
                var written = new TaskCompletionSource<ResultStatus>();
                monitor.OnFinishSetWordValueEvent += (message, status) => written.TrySetResult(status);
                var read = new TaskCompletionSource<Dictionary<string, WordRegisterEntry>>();
                manager.OnFinishWordMonitorRegisterEvent += (values, status) => read.TrySetResult(status == ResultStatus.Success ? values : null);
                manager.StartCommthread();

                manager.ExeSetWordValue(new List<RegisterDataInfo> { Word("d100", -1234) });
                Assert.True(written.Task.Wait(5000));
                Assert.Equal(ResultStatus.Success, written.Task.Result);
                Assert.Equal(unchecked((ushort)-1234), controller["D100"]);

                controller["D200"] = 77;
                manager.ExeReadWordValue(new List<RegisterDataInfo> { new RegisterDataInfo { RegisterName = "d100" }, new RegisterDataInfo { RegisterName = "d200" } });
                Assert.True(read.Task.Wait(5000));
                Assert.Equal(-1234, read.Task.Result["D100"].getIntValue());
                Assert.Equal(77, read.Task.Result["D200"].getIntValue());

                manager.StopCommThread();
                setup.Dispose();
            }
        }

        [Fact]
        public void Monitor_AReadWhoseSecondBatchFailsGivesNoWordValues()
        {
            var controller = new AsMonitorController(unitId: 1);
            using (var host = new CommgrHost())
            {
                var setup = Apply(host, "127.0.0.1:" + controller.Port);
                setup.ModbusComm.Connect();
                var manager = new ASCommProcessMgr(new ControllerLink(setup));
                // The controller goes away once the first batch (35 registers) is read.
                manager.OnProgressWordMonitorRegisterEvent += (progress, done, total) => controller.Dispose();
                var read = new TaskCompletionSource<(ResultStatus Status, int Count)>();
                manager.OnFinishWordMonitorRegisterEvent += (values, status) => read.TrySetResult((status, values.Count));
                manager.StartCommthread();

                manager.ExeReadWordValue(Enumerable.Range(100, 36).Select(i => new RegisterDataInfo { RegisterName = "D" + i }).ToList());
                Assert.True(read.Task.Wait(10000));
                Assert.Equal((ResultStatus.Failure, 0), read.Task.Result);

                manager.StopCommThread();
                setup.Dispose();
            }
        }

        [Fact]
        public void RtuOnline_AModuleTableHeaderTheControllerRefusesFailsTheOnlineCheck()
        {
            // The controller answers the system data and the factory information, but not the
            // header of its module table (4252, area 0x0010).
            using (var controller = new AsPlcController(unitId: 1))
            using (var host = new CommgrHost())
            {
                var setup = Apply(host, "127.0.0.1:" + controller.Port);
                setup.ModbusComm.Connect();
                var manager = new ASCommProcessMgr(new ControllerLink(setup));
                var online = new TaskCompletionSource<ResultStatus>();
                manager.OnFinishEIP_RTU_HwOnlineModeEvent += (system, modules, device, status) => online.TrySetResult(status);
                manager.StartCommthread();

                manager.ExeEIP_RTU_HwOnlineMode(null, "RTU 1", false, false);
                Assert.True(online.Task.Wait(10000));
                Assert.Equal(ResultStatus.Failure, online.Task.Result);

                manager.StopCommThread();
                setup.Dispose();
            }
        }

        [Fact]
        public void PlcId_ComparingTheIdSetOnTheControllerLeavesItSet()
        {
            using (var controller = new AsPlcController(unitId: 1))
            using (var host = new CommgrHost())
            {
                var setup = Apply(host, "127.0.0.1:" + controller.Port);
                setup.ModbusComm.Connect();
                var manager = new ASCommProcessMgr(new ControllerLink(setup));
                var set = new TaskCompletionSource<ResultStatus>();
                manager.OnFinishPLCIDSettingEvent += (message, status) => set.TrySetResult(status);
                var compared = new TaskCompletionSource<ResultStatus>();
                manager.OnFinishPLCIDCompareEvent += (message, status) => compared.TrySetResult(status);
                manager.StartCommthread();

                manager.ExeControllerIDSet("Line7");
                Assert.True(set.Task.Wait(5000));
                Assert.Equal(ResultStatus.Success, set.Task.Result);
                Assert.Equal("Line7", controller.PlcId);

                manager.ExeControllerIDComparison("Line7");
                Assert.True(compared.Task.Wait(5000));
                Assert.Equal(ResultStatus.Success, compared.Task.Result);
                Assert.Equal("Line7", controller.PlcId);

                manager.StopCommThread();
                setup.Dispose();
            }
        }

        [Fact]
        public void Force_MoreCoilsThanARequestTakesAreForcedInTwoRequests()
        {
            using (var controller = new AsMonitorController(unitId: 1))
            using (var host = new CommgrHost())
            {
                var setup = Apply(host, "127.0.0.1:" + controller.Port);
                setup.ModbusComm.Connect();
                var manager = new ASCommProcessMgr(new ControllerLink(setup));
                var forced = new TaskCompletionSource<ResultStatus>();
                manager.OnFinishForceBitValueEvent += (message, status) => forced.TrySetResult(status);
                manager.StartCommthread();

                // 36 coils; a request takes 35.
                manager.ExeForceSetResetBit(Enumerable.Range(1000, 36).Select(i => new RegisterDataInfo { RegisterName = "M" + i, RegisterCommand = 1 }).ToList());
                Assert.True(forced.Task.Wait(5000));
                Assert.Equal(ResultStatus.Success, forced.Task.Result);
                Assert.Equal(2, controller.ForceRequests.Count);

                manager.StopCommThread();
                setup.Dispose();
            }
        }

        [Fact]
        public void ManagerNotListening_TheWriteFailsWithNoConnection()
        {
            ModbusCommgrSetup setup;
            using (var host = new CommgrHost())
            {
                setup = Apply(host, "127.0.0.1:502");
            }
            // The host has stopped listening: the connection is refused.
            Assert.Throws<SocketException>(() => setup.ModbusComm.Connect());
            var manager = new ASCommProcessMgr(new ControllerLink(setup));
            var written = new TaskCompletionSource<string>();
            manager.OnFinishSetWordValueEvent += (message, status) => written.TrySetResult(status == ResultStatus.Failure ? message : null);
            manager.StartCommthread();

            manager.ExeSetWordValue(new List<RegisterDataInfo> { Word("D100", 1) });
            Assert.True(written.Task.Wait(5000));
            Assert.Equal("0200.0007", written.Task.Result);

            manager.StopCommThread();
            setup.Dispose();
        }

        [Fact]
        public void ManagerThatDoesNotAnswer_TheReadTimesOutAndFails()
        {
            ModbusCommgrSetup setup;
            using (var host = new CommgrHost())
            {
                setup = Apply(host, "127.0.0.1:502");
            }
            // Something takes the manager's port and never answers.
            var silent = new TcpListener(IPAddress.Loopback, CommgrHost.ManagerPort);
            silent.Start();
            try
            {
                setup.ModbusComm.Connect();
                var manager = new ASCommProcessMgr(new ControllerLink(setup));
                var read = new TaskCompletionSource<ResultStatus>();
                manager.OnFinishWordMonitorRegisterEvent += (values, status) => read.TrySetResult(status);
                manager.StartCommthread();

                var watch = System.Diagnostics.Stopwatch.StartNew();
                manager.ExeReadWordValue(new List<RegisterDataInfo> { new RegisterDataInfo { RegisterName = "D100" } });
                Assert.True(read.Task.Wait(10000));
                Assert.Equal(ResultStatus.Failure, read.Task.Result);
                // The failure comes after the driver's timeout (400 ms), not at once.
                Assert.InRange(watch.ElapsedMilliseconds, 350, 10000);

                manager.StopCommThread();
                setup.Dispose();
            }
            finally
            {
                silent.Stop();
            }
        }
    }
}
