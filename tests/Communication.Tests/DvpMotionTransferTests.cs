using System;
using System.IO;
using System.Linq;
using DeviceSim;
using PelreLin.DranoVel.Communication.AsCommProcessMgr;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.Driver;
using PelreLin.DranoVel.Communication.ScopeProtocol.ExtendedMonitor;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Communication.Setup.Commgr;
using Xunit;

namespace Communication.Tests
{
    /// <summary>
    /// The DVP-ES3's axis block and cams, downloaded through the process manager that its AxisService and
    /// ECamService get (065's ASCommProcessMgr as IAxisProcessManager / IECamProcessManager), to the
    /// controller stand-in behind the communication manager host.
    /// </summary>
    [Collection("Communication manager port 8895")]
    public class DvpMotionTransferTests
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
            public string CustomDeviceName => "DVP-ES3";
            public ExtMonDataTypeConfig ExtMonDataTypeConfig => null;
            public event EventHandler Connected { add { } remove { } }
            public event Action CommgrConnected { add { } remove { } }
            public event Action CommgrDisconnected { add { } remove { } }
            public event Action<bool> DeviceMatchedResultChanged { add { } remove { } }
            public bool CheckDeviceMatched() => true;
            public VerifyCommgrResultType VerifyCommgrCommunication() => VerifyCommgrResultType.VERIFY_COMM_OK;
        }

        private static ASCommProcessMgr Connect(CommgrHost host, ProgramDrive controller, out ModbusCommgrSetup setup)
        {
            host.AddDriver(new CommgrDriver { DriverName = "Ethernet1", DriverId = 3, DriverType = CommgrDriverType.Ethernet, TimeOutInterval = 400, RetryCount = 1 }, "127.0.0.1:" + controller.Port);
            setup = ModbusCommgrSetup.CreateWithHelper(host);
            var data = setup.SetupData;
            data.DriverName = "Ethernet1";
            data.StationNumber = 1;
            data.CompleteIP = "127.0.0.1:" + controller.Port;
            setup.SetupData = data;
            Assert.True(setup.Apply());
            setup.ModbusComm.Connect();
            return new ASCommProcessMgr(new ControllerLink(setup));
        }

        private static readonly DeviceInfomation Stopped = new DeviceInfomation { AH_PLC_State = ControllerState.Stop };

        [Fact]
        public void AxisBlock_IsWrittenUnderAnAccessCodeAndReadsBackTheSame()
        {
            using (var controller = new ProgramDrive())
            using (var host = new CommgrHost())
            {
                IAxisProcessManager manager = Connect(host, controller, out var setup);
                // One axis: the 64-byte header (count 1, data zone of 160 bytes at bytes 12-15), then its record.
                var block = new byte[64 + 160];
                block[1] = 1;
                block[15] = 160;
                for (int i = 64; i < block.Length; i++)
                    block[i] = (byte)i;
                double progress = 0;

                manager.DownloadAxis("", "", block, Stopped, p => progress = p);

                Assert.Equal(block, controller.Programs[0x0103]);
                Assert.Equal(100, progress);
                Assert.Equal(block, manager.UploadAxis("", "", Stopped));
                setup.Dispose();
            }
        }

        [Fact]
        public void ECam_CamsAndTheirTableGoDownAndTheTableReadsBack()
        {
            using (var controller = new ProgramDrive())
            using (var host = new CommgrHost())
            {
                IECamProcessManager manager = Connect(host, controller, out var setup);
                var cam = new byte[300];
                cam[299] = 0x5A;
                // The table: 14-byte header (1 entry of 42 bytes), then the entry.
                var table = new byte[14 + 42];
                table[1] = 14;
                table[3] = 1;
                table[5] = 42;
                table[15] = 1;

                manager.DownloadECam("", "", new IProgramBuffer[] { new Buffer(0x0301, cam), new Buffer(0x03FF, table) }, Stopped);

                Assert.Equal(cam, controller.Programs[0x0301]);
                Assert.Equal(table, manager.UploadECamTable());
                setup.Dispose();
            }
        }

        [Fact]
        public void ProgramIdForAControllerWithoutIdLock_IsRefusedBeforeAnythingIsWritten()
        {
            using (var controller = new ProgramDrive())
            using (var host = new CommgrHost())
            {
                IAxisProcessManager manager = Connect(host, controller, out var setup);

                var error = Assert.Throws<InvalidDataException>(() => manager.DownloadAxis("ID1", "", new byte[64], Stopped));

                Assert.Equal("0202.0004", error.Message);
                Assert.Empty(controller.Programs);
                setup.Dispose();
            }
        }

        private class Buffer : IProgramBuffer
        {
            public Buffer(short type, byte[] data) { ProgramType = type; Data = data; }
            public byte[] Data { get; }
            public short ProgramType { get; }
        }
    }
}
