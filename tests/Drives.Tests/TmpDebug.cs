using System;
using System.Diagnostics;
using System.Reflection;
using Xunit;
using PelreLin.DranoVel.Solradex.Function.Communication;
using PelreLin.DranoVel.Solradex.Function.Communication.Spec;
public class TmpDebugTests
{
    [Fact]
    public void Dbg()
    {
        Trace.Listeners.Add(new TextWriterTraceListener("/tmp/trace.txt"));
        Trace.AutoFlush = true;
        try {
            var lm = new PelreLin.DIAStudio.UIFramework.Globalization.LanguageManager();
            PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager = lm;
            string path = (string)typeof(SolradexDriveTests).GetMethod("InstallDdf", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            var device = new PelreLin.DranoVel.Solradex.Device.SolradexDevice(new PelreLin.DranoVel.Product.DDF.SolradexDdf(path));
            var res = device.ParameterSetting.SolradexResource;
            Trace.WriteLine("type " + res.DeviceTypeCode + " comm " + device.Communication);
            var spec = SolradexCommunicationSpec.CreateWithResource(res);
            var c = new SolradexCommunication(res, spec);
            Trace.WriteLine("setup " + c.Setup + " serial " + c.Setup.SerialPortSetup + " comm " + c.ModbusComm);
        } catch (Exception ex) { Trace.WriteLine(ex.ToString()); }
        Trace.Flush();
    }
}
