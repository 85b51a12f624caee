using System;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using Microsoft.Research.DynamicDataDisplay;
using PelreLin.DranoVel.Communication.ScopeIPC;
using OscilloscopeBase.Model.DataClass;
using ScopeIPC;
using Xunit;

namespace DataTracer.Tests
{
    /// <summary>The project's settings and device table, and the host's data over its named pipes, as the tracer and the scope program take them.</summary>
    public class HostDataTests
    {
        [Fact]
        public void ReadsSettingsAndDeviceTableThenTakesTheHostsData()
        {
            string path = Path.Combine(Path.GetTempPath(), "tracer" + Guid.NewGuid().ToString("N"));
            File.WriteAllLines(path + ".ini", new[] { "[PRJ_DATA]", "LANG=CHT", "CPU=3010", "[COM_MAN]", "DRIVER_NAME=AS300", "TARGET_IP=127.0.0.2" });
            File.WriteAllLines(path + ".ptg", new[] { "1,Start,M0,BOOL,,\"start, main\"", "2,Speed,D100,WORD,,speed", "3,Free,D300,STRING,,not traced" });
            string pipe = "host" + Guid.NewGuid().ToString("N");
            Thread host = ServeHost(pipe, "<SimpleScopeProtocol version=\"1.0\"><Response type=\"Get\"><GetISPSoftData>"
                + "<Item id=\"PLC_DriverName\">AH</Item><Item id=\"PLC_DriverID\">2</Item><Item id=\"PLC_IP\">127.0.0.1</Item>"
                + "<Item id=\"PLC_MachineID\">" + ((ushort)PLC_MACHINE_ID.AHCPU560_EN2).ToString("X") + "</Item><Item id=\"ISPSoft_Language\">ENG</Item>"
                + "</GetISPSoftData></Response></SimpleScopeProtocol>");
            try
            {
                var tracer = new Prj_DataTracer.Model.DataTracer(new ChartPlotter());
                tracer.SetComMgrConfigAndDeviceTable(path);
                ConfigFromISP config = tracer.IspConfig;
                Assert.Equal(PLC_MACHINE_SERIES.AS200Series, config.PlcMachineSeries);
                Assert.Equal("zh-TW", config.ScopeAppLang);
                Assert.Equal(new[] { "M0", "D100" }, config.DeviceTable.ConvertAll(row => row.Addr));
                Assert.Equal("start, main", config.DeviceTable[0].Comment);

                config.TakeHostData(new ScopeIPC_Client(pipe).GetData(ScopeIPCProtocolCmds.GetISPSoftData));
                Assert.True(host.Join(5000));
                Assert.Equal(PLC_MACHINE_SERIES.AH5X1Series, config.PlcMachineSeries);
                Assert.Equal("en-US", config.ScopeAppLang);
                Assert.Equal("127.0.0.1", config.PLC_IP);
                Assert.Equal("AH", config.DriverName);
            }
            finally
            {
                File.Delete(path + ".ini");
                File.Delete(path + ".ptg");
            }
        }

        [Fact]
        public void ScopeProgramAsksTheHostsBasicDataOverItsPipe()
        {
            var connector = new ScopeIPC_Connector();
            Caliburn.Micro.IoC.GetInstance = (type, key) => connector;
            string pipe = "host" + Guid.NewGuid().ToString("N");
            ScopeIPC_Manager.Set_IPC_NamePipe1(pipe);
            Thread host = ServeHost(pipe, "<CommissionToolProtocol version=\"1.0\"><Response type=\"Get\"><GetServerSWbasicData>"
                + "<Item id=\"PLC_DriverName\">AH</Item><Item id=\"PLC_DriverID\">2</Item><Item id=\"PLC_IP\">127.0.0.1</Item>"
                + "<Item id=\"PLC_StationNumber\">1</Item><Item id=\"PLC_MachineID\">3010</Item><Item id=\"MultiLang\">CHT</Item>"
                + "</GetServerSWbasicData></Response></CommissionToolProtocol>");
            CTDrvIPC_RespData data = ScopeIPC_Manager.GetServerSWbasicData();
            Assert.True(host.Join(5000));
            Assert.True(data.HasResp_ServerSWData);
            Assert.Equal("CHT", data.MultiLang);
            Assert.Equal(1, data.PLC_StationNumber);
        }

        /// <summary>The host's end of the pipe: takes one request and answers in one chunk.</summary>
        internal static Thread ServeHost(string pipe, string reply)
        {
            var server = new NamedPipeServerStream(pipe, PipeDirection.InOut);
            var thread = new Thread(() =>
            {
                using (server)
                {
                    server.WaitForConnection();
                    server.Read(new byte[8192], 0, 8192);
                    byte[] bytes = Encoding.Default.GetBytes("{remainedBytes=0}" + reply);
                    server.Write(bytes, 0, bytes.Length);
                    server.Flush();
                }
            });
            thread.Start();
            return thread;
        }
    }
}
