using System;
using System.IO;
using OscilloscopeBase.Model.DataClass;
using OscilloscopeBase.Utilities;
using Xunit;

namespace DataTracer.Tests
{
    /// <summary>The project's settings and device table as the tracer and logger read them.</summary>
    public class HostDataTests
    {
        [Fact]
        public void ReadsSettingsAndDeviceTable()
        {
            string path = Path.Combine(Path.GetTempPath(), "tracer" + Guid.NewGuid().ToString("N"));
            File.WriteAllLines(path + ".ini", new[] { "[PRJ_DATA]", "LANG=CHT", "CPU=3010", "[COM_MAN]", "DRIVER_NAME=AS300", "TARGET_IP=127.0.0.1" });
            File.WriteAllLines(path + ".ptg", new[] { "1,Start,M0,BOOL,,\"start, main\"", "2,Speed,D100,WORD,,speed" });
            try
            {
                RWIniFile ini = new RWIniFile();
                ConfigFromISP config = new ConfigFromISP();
                config.IspLanguage = ini.ReadValue("PRJ_DATA", "LANG", path + ".ini");
                config.PlcMachineID = (PLC_MACHINE_ID)Convert.ToUInt16(ini.ReadValue("PRJ_DATA", "CPU", path + ".ini"), 16);
                Assert.Equal(PLC_MACHINE_SERIES.AS200Series, config.PlcMachineSeries);
                Assert.Equal("zh-TW", config.ScopeAppLang);
                Assert.Equal("", ini.ReadValue("COM_MAN", "DRIVER_ID", path + ".ini"));
                var rows = new RWCsvFile().ReadValues(path + ".ptg");
                Assert.Equal("start, main", rows[0][5]);
                Assert.Equal("D100", rows[1][2]);
            }
            finally
            {
                File.Delete(path + ".ini");
                File.Delete(path + ".ptg");
            }
        }
    }
}
