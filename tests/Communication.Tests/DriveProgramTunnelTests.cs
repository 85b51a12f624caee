using System;
using System.IO;
using System.Linq;
using DeviceSim;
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
    /// A drive's program read through the controller protocol (0x42) as the drive's process manager
    /// (070) reads it: the AS tunnel (076) frames each request with the native protocol library
    /// (189's stand-in) and sends it through the communication manager host to the drive.
    /// </summary>
    [Collection("Communication manager port 8895")]
    public class DriveProgramTunnelTests
    {
        static DriveProgramTunnelTests()
        {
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

        private static VFDCommProcessMgr Manager(CommgrHost host, int port, out ModbusCommgrSetup setup)
        {
            var address = "127.0.0.1:" + port;
            host.AddDriver(new CommgrDriver { DriverName = "Ethernet1", DriverId = 3, DriverType = CommgrDriverType.Ethernet, TimeOutInterval = 400, RetryCount = 1 }, address);
            setup = ModbusCommgrSetup.CreateWithHelper(host);
            var data = setup.SetupData;
            data.DriverName = "Ethernet1";
            data.StationNumber = 1;
            data.CompleteIP = address;
            setup.SetupData = data;
            Assert.True(setup.Apply());
            setup.ModbusComm.Connect();
            return new VFDCommProcessMgr(new DriveLink(setup));
        }

        [Fact]
        public void CamTableOfTheDrive_IsReadInPiecesThroughTheTunnel()
        {
            using (var drive = new ProgramDrive())
            using (var host = new CommgrHost())
            {
                // Head of 14 bytes: 0x10 points of 0x20 bytes, then the 512 bytes of the body.
                var table = new byte[14 + 512];
                table[3] = 0x10;
                table[5] = 0x20;
                for (int i = 14; i < table.Length; i++)
                    table[i] = (byte)(i * 7);
                drive.Programs[0x03FF] = table;
                var manager = Manager(host, drive.Port, out var setup);

                Assert.Equal(table, manager.UploadECamTable(1));
                setup.Dispose();
            }
        }

        [Fact]
        public void DriveWithoutTheCamTable_TheReadFails()
        {
            using (var drive = new ProgramDrive())
            using (var host = new CommgrHost())
            {
                var manager = Manager(host, drive.Port, out var setup);

                Assert.Throws<InvalidDataException>(() => manager.UploadECamTable(1));
                setup.Dispose();
            }
        }
    }
}
