using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using DeviceSim;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.CornerCommProcessMgr;
using PelreLin.DranoVel.Communication.Driver;
using PelreLin.DranoVel.Communication.ScopeProtocol.ExtendedMonitor;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Communication.Setup.Commgr;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DIAStudio.UIFramework.Globalization;
using Xunit;

namespace Communication.Tests
{
    /// <summary>
    /// The Corner controller's communication manager (066) behind the communication manager host:
    /// register values written (0x4304) and read back (0x4302).
    /// </summary>
    [Collection("Communication manager port 8895")]
    public class CornerControllerTests
    {
        static CornerControllerTests()
        {
            // The program's language manager, with no texts loaded; the manager's thread takes its culture.
            var language = new LanguageManager();
            language.AddResource(new NoTexts());
            language.ChangeLanguage("en-US", false);
            UIFrameworkManager.LanguageManager = language;
        }

        private class NoTexts : ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; }
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        private class ControllerLink : IProcessManagerConfiguration
        {
            public ControllerLink(IModbusSetup setup) { ModbusSetup = setup; }
            public int SlaveID => 1;
            public ushort SerialNumber => 0;
            public IModbusSetup ModbusSetup { get; }
            public bool IsCommgrInstalled => true;
            public bool IsCommgrRunning => true;
            public bool IsDeviceMatched => true;
            public string CustomDeviceName => "Corner";
            public ExtMonDataTypeConfig ExtMonDataTypeConfig => null;
            public event EventHandler Connected { add { } remove { } }
            public event Action CommgrConnected { add { } remove { } }
            public event Action CommgrDisconnected { add { } remove { } }
            public event Action<bool> DeviceMatchedResultChanged { add { } remove { } }
            public bool CheckDeviceMatched() => true;
            public VerifyCommgrResultType VerifyCommgrCommunication() => VerifyCommgrResultType.VERIFY_COMM_OK;
        }

        internal static ModbusCommgrSetup Apply(CommgrHost host, string address)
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

        /// <summary>A register by its address (hex), as the manager takes it.</summary>
        private static RegisterDataInfo Register(uint address, short? value = null)
        {
            var register = new RegisterDataInfo { RegisterName = address.ToString("X"), RegisterAddress = address };
            if (value.HasValue)
                register.setRegisterValueInt(value.Value);
            else
                register.SetValueByteLength(2);
            return register;
        }

        [Fact]
        public void Manager_WritesRegistersOfTheControllerAndReadsThemBack()
        {
            using (var controller = new CornerController(unitId: 1))
            using (var host = new CommgrHost())
            {
                var setup = Apply(host, "127.0.0.1:" + controller.Port);
                setup.ModbusComm.Connect();
                var manager = new CornerCommProcessMgr(new ControllerLink(setup));
                var written = new TaskCompletionSource<ResultStatus>();
                manager.OnFinishSetWordValueEvent += (message, status) => written.TrySetResult(status);
                var read = new TaskCompletionSource<Dictionary<string, WordRegisterEntry>>();
                manager.OnFinishWordMonitorRegisterEvent += (values, status) => read.TrySetResult(status == ResultStatus.Success ? values : null);
                manager.StartCommthread();

                manager.ExeSetWordValue(new List<RegisterDataInfo> { Register(0x1000, -1234) });
                Assert.True(written.Task.Wait(5000));
                Assert.Equal(ResultStatus.Success, written.Task.Result);
                Assert.Equal(new byte[] { 0x2E, 0xFB }, controller[0x1000]);

                controller[0x1002] = new byte[] { 77, 0x00 };
                manager.ExeReadWordValue(new List<RegisterDataInfo> { Register(0x1000), Register(0x1002) });
                Assert.True(read.Task.Wait(5000));
                Assert.NotNull(read.Task.Result);
                Assert.Equal(-1234, read.Task.Result["1000"].getIntValue());
                Assert.Equal(77, read.Task.Result["1002"].getIntValue());

                manager.StopCommThread();
                setup.Dispose();
            }
        }

        [Fact]
        public void Manager_AWordReadThatFailsAfterItsFirstBatch_ReportsNoValuesReadSoFar()
        {
            using (var controller = new CornerController(unitId: 1))
            using (var host = new CommgrHost())
            {
                var setup = Apply(host, "127.0.0.1:" + controller.Port);
                setup.ModbusComm.Connect();
                var manager = new CornerCommProcessMgr(new ControllerLink(setup));
                var read = new TaskCompletionSource<Tuple<int, ResultStatus>>();
                manager.OnFinishWordMonitorRegisterMethod1Event += (values, status) => read.TrySetResult(Tuple.Create(values.Count, status));
                // The controller goes away once the first batch (35 registers) has been read.
                manager.OnProgressWordMonitorRegisterEvent += (progress, done, total) => controller.Dispose();
                manager.StartCommthread();

                var registers = new List<RegisterDataInfo>();
                for (uint i = 0; i < 36; i++)
                    registers.Add(Register(0x1000 + 2 * i));
                manager.ExeReadWordValueMethod1(registers);
                Assert.True(read.Task.Wait(10000));
                Assert.Equal(ResultStatus.Failure, read.Task.Result.Item2);
                Assert.Equal(0, read.Task.Result.Item1);

                manager.StopCommThread();
                setup.Dispose();
            }
        }

        [Fact]
        public void Manager_ReportsAMatchingProgramChecksumAsSuccess()
        {
            // Firmware 1.05 has no initial value table to compare; the program checksum (0) matches.
            using (var controller = new CornerController(unitId: 1) { Firmware = 0x0105 })
            using (var host = new CommgrHost())
            {
                var setup = Apply(host, "127.0.0.1:" + controller.Port);
                setup.ModbusComm.Connect();
                var manager = new CornerCommProcessMgr(new ControllerLink(setup));
                var compared = new TaskCompletionSource<Tuple<List<string>, ResultStatus>>();
                manager.OnFinishCompareChecksumEvent += (codes, status) => compared.TrySetResult(Tuple.Create(codes, status));
                manager.StartCommthread();

                manager.ExeControllerCompareCheckSum(0u);
                Assert.True(compared.Task.Wait(5000));
                Assert.Equal(ResultStatus.Success, compared.Task.Result.Item2);
                Assert.Empty(compared.Task.Result.Item1);

                manager.StopCommThread();
                setup.Dispose();
            }
        }

        [Fact]
        public void ManagerThatDoesNotAnswer_TheWriteTimesOutAndFails()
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
                var manager = new CornerCommProcessMgr(new ControllerLink(setup));
                var written = new TaskCompletionSource<Tuple<string, ResultStatus>>();
                manager.OnFinishSetWordValueEvent += (message, status) => written.TrySetResult(Tuple.Create(message, status));
                manager.StartCommthread();

                manager.ExeSetWordValue(new List<RegisterDataInfo> { Register(0x1000, 1) });
                Assert.True(written.Task.Wait(10000));
                Assert.Equal(ResultStatus.Failure, written.Task.Result.Item2);
                Assert.Equal("0200.0007", written.Task.Result.Item1);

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
