using PelreLin.DranoVel.Communication.ScopeIPC;
using PelreLin.DranoVel.Plc.Function.Oscilloscope;
using Xunit;

namespace DataTracer.Tests
{
    /// <summary>
    /// The main application started by the host for its data tracer (the shell's OpenNewProject, 182): a new
    /// controller's "PLC_DATA_TRACER" node, then the host's basic data asked over 073's pipe through the
    /// connector the application's container gives. The tracer's view (WPF) is not opened under Mono.
    /// </summary>
    public class MainAppTracerTests
    {
        [Fact]
        public void TheHostStartsTheControllersTracerAndGivesItsDataOverThePipe()
        {
            // A new AS controller, made from its description file, creates its tracer (AS.InitialOscilloscopeFunction).
            var device = Plc.Tests.AsPlc.NewController();
            var tracer = (PlcDataTracer)device.FunctionNode["PLC_DATA_TRACER"];
            Assert.Same(device.DataTracer, tracer);
            Assert.True(tracer.CheckDispAddress("D100"));
            Assert.False(tracer.CheckDispAddress("Q5"));

            string pipe = "host" + System.Guid.NewGuid().ToString("N");
            Assert.IsType<ScopeIPC_Connector>(ScopeIPC_Manager.ScopeIPC_Connector);
            ScopeIPC_Manager.Set_IPC_NamePipe1(pipe);
            var host = HostDataTests.ServeHost(pipe, "<CommissionToolProtocol version=\"1.0\"><Response type=\"Get\"><GetServerSWbasicData>"
                + "<Item id=\"PLC_DriverName\">AS</Item><Item id=\"PLC_DriverID\">3</Item><Item id=\"PLC_IP\">127.0.0.1</Item>"
                + "<Item id=\"PLC_StationNumber\">1</Item><Item id=\"PLC_MachineID\">3010</Item><Item id=\"MultiLang\">CHS</Item>"
                + "</GetServerSWbasicData></Response></CommissionToolProtocol>");
            CTDrvIPC_RespData data = ScopeIPC_Manager.GetServerSWbasicData();
            Assert.True(host.Join(5000));
            Assert.Equal("CHS", data.MultiLang);
            Assert.Equal("127.0.0.1", data.PLC_IP);
            Assert.False(tracer.IsCapturing);
        }
    }
}
