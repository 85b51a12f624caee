using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;
public class TmpDebugTests
{
    private static string Try(string xml)
    {
        string path = Path.Combine(Path.GetTempPath(), "dbg.xml");
        File.WriteAllText(path, xml);
        var t = typeof(PelreLin.DranoVel.Product.DescriptionFile.DdfManager).Assembly.GetType("PelreLin.DranoVel.Product.DescriptionFile.DdfReader");
        var r = t.GetMethod("TryReadDdf", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(string) }, null).Invoke(null, new object[] { path });
        return "" + r.GetType().GetProperty("ErrorMessage")?.GetValue(r);
    }

    [Fact]
    public void Dbg()
    {
        string ddf = (string)typeof(SolradexDriveTests).GetProperty("Ddf", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        string a = Try(ddf);
        string b = Try(Regex.Replace(ddf, "<Parameter>.*</Parameter>", "<Parameter><OrigVersion FWVer=\"1.00\"><Group /></OrigVersion></Parameter>", RegexOptions.Singleline));
        string c = Try(Regex.Replace(ddf, "<Communication>.*</Communication>", "<Communication><OrigVersion FWVer=\"1.00\"><Port /></OrigVersion></Communication>", RegexOptions.Singleline));
        string d = Try(Regex.Replace(ddf, "<Param>.*</Param>", "<Param />", RegexOptions.Singleline));
        Assert.True(false, "A=" + a + "\nB=" + b + "\nC=" + c + "\nD=" + d);
    }
}
