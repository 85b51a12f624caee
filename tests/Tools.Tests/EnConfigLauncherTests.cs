using System;
using System.IO;
using Xunit;

/// <summary>
/// The launcher copies its data folders to the shared data folder (/usr/share under Mono), so each
/// test runs a copy of the program from a folder of its own and removes what it made there.
/// </summary>
public class EnConfigLauncherTests : IDisposable
{
    static readonly string Shared = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Contoso Controls");
    static readonly string Target = Path.Combine(Shared, "HWCONFIG", "Data", "ENCONFIG");
    readonly bool sharedExisted = Directory.Exists(Shared);
    readonly string exe;

    public EnConfigLauncherTests()
    {
        string built = Path.GetDirectoryName(Tool.Exe("185_EnConfigLauncher", "EnConfigLauncher.exe"));
        string dir = Tool.TempDir();
        foreach (string file in Directory.GetFiles(built))
            File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
        Directory.CreateDirectory(Path.Combine(dir, "AH10EN-5A", "Language"));
        File.WriteAllText(Path.Combine(dir, "AH10EN-5A", "Language", "1033.txt"), "en");
        Directory.CreateDirectory(Path.Combine(dir, "Module"));
        File.WriteAllText(Path.Combine(dir, "Module", "AH10EN-5A.xml"), "<Module/>");
        exe = Path.Combine(dir, "EnConfigLauncher.exe");
    }

    public void Dispose()
    {
        string made = sharedExisted ? Target : Shared;
        if (Directory.Exists(made))
            Directory.Delete(made, true);
    }

    [Fact]
    public void BothFormsCopyTheDataFoldersAndOpenTheModuleDialog()
    {
        var three = Tool.Run(exe, "/tmp/plant.prj", "0-3", "1033");
        Assert.Equal("ShowDialog_10EN project=/tmp/plant.prj module=0-3 port=0 language=1033 firmware=0x2000\n", three.Out);
        Assert.Equal("en", File.ReadAllText(Path.Combine(Target, "AH10EN-5A", "Language", "1033.txt")));
        Assert.Equal("<Module/>", File.ReadAllText(Path.Combine(Target, "Module", "AH10EN-5A.xml")));

        var five = Tool.Run(exe, "/tmp/plant.prj", "0-3", "1028", "100", "200");
        Assert.Equal("ShowDialog_10EN project=/tmp/plant.prj module=0-3 port=0 language=1028 firmware=0x2000 inLenMax=100 outLenMax=200\n", five.Out);
    }

    /// <summary>The message box waits for a click that never comes: the program neither copies nor opens the dialog.</summary>
    [Theory]
    [InlineData("")]
    [InlineData("/tmp/plant.prj 0-3 English")]
    public void BadArgumentsStopAtAMessageBox(string args)
    {
        using (var process = Tool.Start(exe, new byte[0], args.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)))
        {
            Assert.False(process.WaitForExit(5000));
            process.Kill();
            Assert.Equal("", process.StandardOutput.ReadToEnd());
        }
        Assert.False(Directory.Exists(Target));
    }
}
