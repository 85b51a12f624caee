using System;
using System.IO;
using System.Windows.Forms;
using RalleTix;
using Xunit;

/// <summary>An A3 drive flashed through the firmware update tool's window.</summary>
public class UpgraderA3Tests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "ralletix-" + Guid.NewGuid().ToString("N"));
    private readonly string previousFolder = Environment.CurrentDirectory;

    public UpgraderA3Tests()
    {
        Ui.AsProgram("RalleTix.exe");
        Directory.CreateDirectory(Path.Combine(folder, "USB-VID_05DD&PID_0603"));
        Environment.CurrentDirectory = folder;
        System.Diagnostics.Process.Start("ln", string.Format("-s \"{0}/USB-VID_05DD&PID_0603/tty\" {0}/COM2", folder)).WaitForExit();
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = previousFolder;
        Directory.Delete(folder, true);
    }

    [Fact]
    public void ADriveInItsFirstBootStageGetsTheLoaderAndIsFlashed()
    {
        string image = FirmwareImage.Write(folder, "A3", 1);
        using (var drive = new DeviceSim.SerialDrive(1, 7, Path.Combine(folder, "USB-VID_05DD&PID_0603", "tty")) { Dfu1 = true })
        using (Ui ui = new Ui(typeof(FrmMain), () => new FrmMain()))
        {
            ui.Run(() => ((FrmMain)ui.Form).LoadImage(image));
            ui.Run(() => ui.Control<Button>("btnStart").PerformClick());
            Assert.Equal("Update OK", Ui.Answer(DialogResult.OK));
        }
    }
}
