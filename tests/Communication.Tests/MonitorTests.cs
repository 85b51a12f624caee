using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DeviceSim;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessVFD.Process;
using PelreLin.DranoVel.Communication.Driver;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Communication.Setup.Commgr;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DIAStudio.UIFramework.Globalization;
using Xunit;

namespace Communication.Tests
{
    [Collection("Communication manager port 8895")]
    public class MonitorTests
    {
        static MonitorTests()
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

        /// <summary>
        /// The link the application hands a process manager: the applied Modbus setup.
        /// </summary>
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
        public void Monitor_WritesAWordOfTheDriveAndReadsTheMonitoredRangeBack()
        {
            using (var device = new ModbusTcpDevice())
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
                var monitor = new MonitorAdaptor { CommunicationProcessMgr = manager };
                var written = new TaskCompletionSource<ResultStatus>();
                monitor.OnFinishSetWordValueEvent += (message, status) => written.TrySetResult(status);
                var read = new TaskCompletionSource<Dictionary<string, WordRegisterEntry>>();
                manager.OnFinishReadWordValueListEvent += (values, status) => read.TrySetResult(status == ResultStatus.Success ? values : null);
                manager.StartCommthread();

                // D100 of the drive is holding register 0x1000 + 100.
                var d100 = new RegisterDataInfo { RegisterName = "d100" };
                d100.setRegisterValueInt(-1234);
                manager.ExeSetWordValue(new List<RegisterDataInfo> { d100 });
                Assert.True(written.Task.Wait(5000));
                Assert.Equal(ResultStatus.Success, written.Task.Result);
                Assert.Equal(unchecked((ushort)-1234), device[0x1064]);

                device[0x1065] = 77;
                manager.ExeReadWordValueList(new List<DVPRegisterRange> { new DVPRegisterRange { RegisterHead = "D", RegisterNo = 100, RegisterQuantity = 2 } });
                Assert.True(read.Task.Wait(5000));
                Assert.Equal(-1234, read.Task.Result["D100"].getIntValue());
                Assert.Equal(77, read.Task.Result["D101"].getIntValue());

                manager.StopCommThread();
                setup.Dispose();
            }
        }

        [Fact]
        public void Monitor_WritesAndReadsAWordListAcrossD4096Whole()
        {
            using (var device = new ModbusTcpDevice())
            using (var host = new CommgrHost())
            {
                var setup = CornerControllerTests.Apply(host, "127.0.0.1:" + device.Port);
                setup.ModbusComm.Connect();
                var manager = new VFDCommProcessMgr(new DriveLink(setup));
                var written = new TaskCompletionSource<ResultStatus>();
                manager.OnFinishSetWordValueListEvent += (message, status) => written.TrySetResult(status);
                manager.OnProgressSetWordValueMethod1Event += (progress, count, total) => { }; // as the address upload/download window follows it
                var read = new TaskCompletionSource<Dictionary<string, WordRegisterEntry>>();
                manager.OnFinishReadWordValueListEvent += (values, status) => read.TrySetResult(status == ResultStatus.Success ? values : null);
                manager.StartCommthread();

                // D4090..D4096: the list crosses D4096, where the drive's ED area begins.
                var range = new DVPRegisterRange { RegisterHead = "D", RegisterNo = 4090, RegisterQuantity = 7, RegisterRangeData = new byte[14] };
                for (int i = 0; i < 7; i++)
                    range.RegisterRangeData[2 * i] = (byte)(10 + i);
                manager.ExeSetWordValueList(new List<DVPRegisterRange> { range });
                Assert.True(written.Task.Wait(5000));
                Assert.Equal(ResultStatus.Success, written.Task.Result);

                manager.ExeReadWordValueList(new List<DVPRegisterRange> { new DVPRegisterRange { RegisterHead = "D", RegisterNo = 4090, RegisterQuantity = 16 } });
                Assert.True(read.Task.Wait(5000));
                for (int i = 0; i < 7; i++)
                    Assert.Equal(10 + i, read.Task.Result["D" + (4090 + i)].getIntValue());
                Assert.Equal(0, read.Task.Result["D4105"].getIntValue());

                manager.StopCommThread();
                setup.Dispose();
            }
        }
    }
}
