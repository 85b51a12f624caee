using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using PelreLin.DranoVel.IspProgramming.Compilation.Vfd;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Security.Models;
using Xunit;

public class UnZipTests
{
    static readonly string Exe = Tool.Exe("221_UnZip", "UnZip.exe");

    static byte[] Gzip(string text)
    {
        var packed = new MemoryStream();
        using (var zip = new GZipStream(packed, CompressionMode.Compress, true))
        {
            byte[] raw = Encoding.UTF8.GetBytes(text);
            zip.Write(raw, 0, raw.Length);
        }
        return packed.ToArray();
    }

    /// <summary>
    /// A packed project or unit as the program saves one (137's header generator: its header with the project
    /// password, the gzip stream at ProjectStartPos), the machine type in the int32 before the header's version.
    /// </summary>
    static byte[] Packed(int machineType, string password, string text)
    {
        var project = new ProgrammingProject(new PouManager(), new DutManager(), new GlobalVarManager(), new TaskManager(), new FbInstanceManager(8), new InterfaceManager(), null, null);
        var security = new PlcSecurityData { HasProjectPassword = password != "", ProjectPassword = password };
        var compiler = new VfdCompilationManager(null, null, null, null, null, null, null, null, null, null, null);
        byte[] file = new ProjectFileHeaderGenerator(project, new DeviceInfoObject(), security, compiler).GetProjectSaveData(Gzip(text));
        BitConverter.GetBytes(machineType).CopyTo(file, 0);
        return file;
    }

    [Fact]
    public void ModesUnpackThroughTheUnZipper()
    {
        string dir = Tool.TempDir();
        string table = Path.Combine(dir, "WriteLines.txt"), project = Path.Combine(dir, "project.isp"), unit = Path.Combine(dir, "unit.pou");
        File.WriteAllBytes(table, Gzip("Axis1,100\n"));
        File.WriteAllBytes(project, Packed(20, "", "<Project/>"));
        File.WriteAllBytes(unit, Packed(1009, "pw", "<Pou/>"));
        string Out(string name) => Path.Combine(dir, name);

        Assert.Equal(1, Tool.Run(Exe, table, Out("Out.txt"), "PositioningPlanTable").Code);
        Assert.Equal("Axis1,100\n", File.ReadAllText(Out("Out.txt")));
        Assert.Equal(1, Tool.Run(Exe, project, Out("project.xml"), "UnZipISPProject").Code);
        Assert.Equal("<Project/>", File.ReadAllText(Out("project.xml")));
        Assert.Equal(20, Tool.Run(Exe, project, Out("unused"), "MachineType").Code);

        // A unit of family 202 imports into a project of that family, with its password.
        Assert.Equal(1, Tool.Run(Exe, unit, Out("unit.xml"), "ImportPOU", "1009", "pw").Code);
        Assert.Equal("<Pou/>", File.ReadAllText(Out("unit.xml")));
        // Wrong password, a project below family 100, an old project (no number), a type below 3.
        Assert.Equal(0, Tool.Run(Exe, unit, Out("wrong.xml"), "ImportPOU", "1009", "other").Code);
        Assert.Equal(-1009 & 0xFF, Tool.Run(Exe, unit, Out("family.xml"), "ImportPOU", "20").Code);
        Assert.Equal(0, Tool.Run(Exe, unit, Out("old.xml"), "ImportPOU", "old").Code);
        File.WriteAllBytes(project, Packed(2, "", "<Project/>"));
        Assert.Equal(2, Tool.Run(Exe, project, Out("low.xml"), "ImportPOU", "20").Code);
        Assert.DoesNotContain(new[] { "wrong.xml", "family.xml", "old.xml", "low.xml" }, name => File.Exists(Out(name)));
    }

    [Fact]
    public void FewerThanThreeArgumentsReportsTheErrorAndExitsMinusOne()
    {
        var result = Tool.Run(Exe, "only", "two");

        Assert.Equal(255, result.Code);
        Assert.StartsWith("ISPProjectUnZipper Error : ", result.Err);
    }
}
