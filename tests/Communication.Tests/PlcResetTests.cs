using System;
using System.Threading;
using System.Threading.Tasks;
using DeviceSim;
using PelreLin.DranoVel.Auxiliary.Function.PlcReset;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessVFD.Process;
using PelreLin.DranoVel.Communication.Driver;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Communication.Setup.Commgr;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DIAStudio.UIFramework.Globalization;
using Xunit;

namespace Communication.Tests
{
    /// <summary>
    /// The PLC reset dialog's model (part 062) clears the program of a controller (the VFD's built-in
    /// PLC) through its process manager, reached through the communication manager stand-in.
    /// </summary>
    [Collection("Communication manager port 8895")]
    public class PlcResetTests
    {
        /// <summary>Each text is its key, so the status line names the message shown.</summary>
        private class KeyTexts : ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; }
            public string BaseName => "Common";
            public string GetString(string name) => name;
        }

        private class DriveLink : IProcessManagerConfiguration
        {
            public DriveLink(IModbusSetup setup) { ModbusSetup = setup; }
            public int SlaveID => 1;
            public ushort SerialNumber => 0;
            public IModbusSetup ModbusSetup { get; }
            public bool IsCommgrInstalled => true;
            public bool IsCommgrRunning => true;
            public bool IsDeviceMatched => true;
            public string CustomDeviceName => "VFD";
            public PelreLin.DranoVel.Communication.ScopeProtocol.ExtendedMonitor.ExtMonDataTypeConfig ExtMonDataTypeConfig => null;
            public event EventHandler Connected { add { } remove { } }
            public event Action CommgrConnected { add { } remove { } }
            public event Action CommgrDisconnected { add { } remove { } }
            public event Action<bool> DeviceMatchedResultChanged { add { } remove { } }
            public bool CheckDeviceMatched() => true;
            public VerifyCommgrResultType VerifyCommgrCommunication() => VerifyCommgrResultType.VERIFY_COMM_OK;
        }

        [Fact]
        public void ProgramCleaningClearsTheControllersProgram()
        {
            var language = new LanguageManager();
            language.AddResource(new KeyTexts());
            language.ChangeLanguage("en-US", false);
            UIFrameworkManager.LanguageManager = language;

            using (var device = new VfdPlcDrive())
            using (var host = new CommgrHost())
            {
                var address = "127.0.0.1:" + device.Port;
                host.AddDriver(new CommgrDriver { DriverName = "Ethernet1", DriverId = 3, DriverType = CommgrDriverType.Ethernet, TimeOutInterval = 400, RetryCount = 1 }, address);
                var setup = ModbusCommgrSetup.CreateWithHelper(host);
                var data = setup.SetupData;
                data.DriverName = "Ethernet1";
                data.StationNumber = 1;
                data.CompleteIP = address;
                setup.SetupData = data;
                Assert.True(setup.Apply());
                setup.ModbusComm.Connect();

                var manager = new VFDCommProcessMgr(new DriveLink(setup));
                var finished = new TaskCompletionSource<ResultStatus>();
                manager.OnFinishProgramCleanEvent += (message, status) => finished.TrySetResult(status);
                manager.StartCommthread();

                var viewModel = new PlcResetViewModel(manager) { PLCFormatType = FormatType.ProgramCleaning };
                viewModel.SetCommand.Execute(null);
                Assert.True(finished.Task.Wait(10000));
                Assert.Equal(ResultStatus.Success, finished.Task.Result);
                Assert.True(device.ProgramErased);
                Assert.True(SpinWait.SpinUntil(() => viewModel.CommandStatus != null, 5000));
                Assert.EndsWith("COM_PLC_PROGRAM_CLEAR", viewModel.CommandStatus);

                manager.StopCommThread();
                setup.Dispose();
            }
        }

        [Fact]
        public void ControllerInformation_WithoutADeviceIdTheVersionComesFromD1001()
        {
            using (var device = new VfdPlcDrive())
            using (var host = new CommgrHost())
            {
                // The drive does not answer the device-ID request; D1001 holds a VFD-E PLC, version 2.1.
                device[0x1000 + 1001] = 0x2100;
                var setup = CornerControllerTests.Apply(host, "127.0.0.1:" + device.Port);
                setup.ModbusComm.Connect();

                var manager = new VFDCommProcessMgr(new DriveLink(setup));
                var finished = new TaskCompletionSource<DeviceInfomation>();
                manager.OnFinishGetControllerInformation += (info, message, status) => finished.TrySetResult(status == ResultStatus.Connection ? info : null);
                manager.StartCommthread();

                manager.ExeControllerInformation();
                Assert.True(finished.Task.Wait(10000));
                Assert.NotNull(finished.Task.Result);
                Assert.Equal("VFD E TYPE", finished.Task.Result.MachineNameStr);
                Assert.Equal("V2.1", finished.Task.Result.CPUVersion);

                manager.StopCommThread();
                setup.Dispose();
            }
        }
    }
}
