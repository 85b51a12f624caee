using System;
using System.IO;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay;
using OscilloscopeBase.General;
using Xunit;

namespace DataTracer.Tests
{
    /// <summary>
    /// A device name that the project's controller refuses: the tracer window takes the address converter
    /// of the series the project's CPU gives (here an ES3), and adding the channel fails.
    /// </summary>
    public class RefusedAddressTests
    {
        [Fact]
        public void TracerOfAnEs3ProjectRefusesAnInputBeyondItsRange()
        {
            string path = Path.Combine(Path.GetTempPath(), "tracer" + Guid.NewGuid().ToString("N"));
            File.WriteAllLines(path + ".ini", new[] { "[PRJ_DATA]", "LANG=ENG", "CPU=3800", "[COM_MAN]", "DRIVER_NAME=ES3" });
            File.WriteAllLines(path + ".ptg", new[] { "1,Start,X256,BOOL,,start" });
            try
            {
                var tracer = new Prj_DataTracer.Model.DataTracer(new ChartPlotter());
                tracer.SetComMgrConfigAndDeviceTable(path);
                tracer.DevAddrConverter = OscilloscopeBase.Utilities.SeriesDevAddrConverter.Get(tracer.IspConfig);
                Exception refused = Assert.Throws<Exception>(() => tracer.AddDataDevice(DeviceInfo.DeviceDataType.Boolean, 1, "Start", "X256", Colors.Blue));
                Assert.Equal("cannot recognize device (X256)", refused.Message);
                Assert.Equal(0, tracer.DeviceMap.Count);
                tracer.AddDataDevice(DeviceInfo.DeviceDataType.Word, 2, "Speed", "D100", Colors.Blue);
                Assert.Equal(1, tracer.DeviceMap.Count);
            }
            finally
            {
                File.Delete(path + ".ini");
                File.Delete(path + ".ptg");
            }
        }
    }
}
