using System;
using System.Reflection;
using Xunit;
public class TmpDebugTests
{
    [Fact]
    public void Dbg()
    {
        string path = (string)typeof(SolradexDriveTests).GetMethod("InstallDdf", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        var t = typeof(PelreLin.DranoVel.Product.DescriptionFile.DdfManager).Assembly.GetType("PelreLin.DranoVel.Product.DescriptionFile.DdfReader");
        var r = t.GetMethod("TryReadDdf", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(string) }, null).Invoke(null, new object[] { path });
        var msg = r.GetType().GetProperty("ErrorMessage")?.GetValue(r);
        Assert.True(false, path + " :: " + msg + " :: " + string.Join(",", Array.ConvertAll(r.GetType().GetProperties(), p => p.Name + "=" + p.GetValue(r))));
    }
}
