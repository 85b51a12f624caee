using System;
using DeviceSim;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.Driver;
using PelreLin.DranoVel.Communication.Setup.Commgr;
using PelreLin.DranoVel.Communication.Tunnel.AS;
using Xunit;
namespace Communication.Tests
{
    [Collection("Communication manager port 8895")]
    public class ScratchAs
    {
        [Fact]
        public void Scratch()
        {
            using (var controller = new AsMonitorController(unitId: 1))
            using (var host = new CommgrHost())
            {
                var address = "127.0.0.1:" + controller.Port;
                host.AddDriver(new CommgrDriver { DriverName = "Ethernet1", DriverId = 3, DriverType = CommgrDriverType.Ethernet, TimeOutInterval = 400, RetryCount = 1 }, address);
                var setup = ModbusCommgrSetup.CreateWithHelper(host);
                var data = setup.SetupData; data.DriverName = "Ethernet1"; data.StationNumber = 1; data.CompleteIP = address; setup.SetupData = data;
                Assert.True(setup.Apply());
                setup.ModbusComm.Connect();
                var rec = new PelreLin.DranoVel.Communication.CommProcessMgr.CommProcessManager();
                var c = new AsCommunication(setup, rec);
                byte[] r = null;
                Exception ex = null;
                bool ok = false;
                try { ok = c.Send4204Func(1, System.Text.Encoding.ASCII.GetBytes("D100,1,0x1234;"), out r); } catch (Exception e) { ex = e; }
                Assert.True(false, $"ok={ok} r={(r == null ? "null" : BitConverter.ToString(r))} ex={ex} D100={controller["D100"]}");
            }
        }
    }
}
