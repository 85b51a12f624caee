using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Obledex.Solradex.Dfu;
using RalleTix;
using Xunit;

/// <summary>
/// The firmware update tool in a working folder of the test's own, where the serial ports COM1
/// (a plain adapter) and COM2 (a drive's USB serial port) stand as the WMI stand-in lists them.
/// </summary>
public class RalleTixTests : IDisposable
{
    private const ushort DeviceId = 1;   // model "M" in ConfigId.xml
    private readonly string folder = Path.Combine(Path.GetTempPath(), "ralletix-" + Guid.NewGuid().ToString("N"));
    private readonly string previousFolder = Environment.CurrentDirectory;

    public RalleTixTests()
    {
        Ui.AsProgram("RalleTix.exe");
        Directory.CreateDirectory(folder);
        Environment.CurrentDirectory = folder;
        Port("COM1", "SCI");
        Port("COM2", "USB-VID_05DD&PID_0603");
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = previousFolder;
        Directory.Delete(folder, true);
    }

    /// <summary>A serial port as the WMI stand-in lists it: a link COM<n> into a folder named after its PnP ID.</summary>
    private void Port(string name, string pnpDeviceId)
    {
        Directory.CreateDirectory(Path.Combine(folder, pnpDeviceId));
        System.Diagnostics.Process.Start("ln", string.Format("-s \"{0}/{1}/tty\" {0}/{2}", folder, pnpDeviceId, name)).WaitForExit();
    }

    private static Ui Window() => new Ui(typeof(FrmMain), () => new FrmMain());

    private static string[] Ports(Ui ui) => ui.Run(() => ui.Control<ComboBox>("cbPort").Items.Cast<Port>().Select(p => p.Id).ToArray());

    [Fact]
    public void StartListsTheSerialPortsAndPicksTheFirst()
    {
        using (Ui ui = new Ui(typeof(FrmMain)))
        {
            Ui.Until(() => Ports(ui).Length == 2);
            Assert.Equal(new[] { "COM1", "COM2" }, Ports(ui));
            Assert.Equal(0, ui.Run(() => ui.Control<ComboBox>("cbPort").SelectedIndex));
            Assert.Equal("SOLRADEX Firmware Update Tool 1.33.3", ui.Run(() => ui.Form.Text));
        }
    }

    [Fact]
    public void ImagesOfEachKnownKindLoad()
    {
        using (Ui ui = Window())
        {
            foreach (string kind in new[] { "A3", "B3", "V3", "H3", "E3" })
            {
                string image = FirmwareImage.Write(folder, kind, DeviceId);
                ui.Run(() => ((FrmMain)ui.Form).LoadImage(image));
                Assert.Equal(image, ui.Run(() => ui.Control<TextBox>("tbFile").Text));
                Assert.Matches("^Check sum: [0-9A-F]{8}$", ui.Run(() => ui.Control<Label>("lbCheckSum").Text));
                Assert.Equal(kind, ui.Run(() => ((MainController)Ui.Field(ui.Form, "controller")).Dfu.Name));
            }
        }
    }

    [Fact]
    public void AnImageIsFlashedThroughTheUsbPortAndVerifiedThroughTheBootPort()
    {
        string image = FirmwareImage.Write(folder, "B3", DeviceId);
        using (var drive = new DeviceSim.SerialDrive(DeviceId, 11, Path.Combine(folder, "USB-VID_05DD&PID_0603", "tty"), Path.Combine(folder, "SCI", "tty")))
        using (Ui ui = Window())
        {
            ui.Run(() => ((FrmMain)ui.Form).LoadImage(image));
            Assert.Equal("COM2", ui.Run(() => ((Port)ui.Control<ComboBox>("cbPort").SelectedItem).Id));
            ui.Run(() => ui.Control<Button>("btnStart").PerformClick());
            Assert.Equal("Update OK", Ui.Answer(DialogResult.OK));

            // Verify reads the FPGA back: through the SCI boot port, which the tool does not know.
            Ui.Until(() => ui.Run(() => ui.Control<Button>("btnStart").Enabled));
            ui.Run(() => { ui.Control<ComboBox>("cbPort").SelectedIndex = 0; ui.Control<ComboBox>("cbOperation").SelectedIndex = 1; ui.Control<Button>("btnStart").PerformClick(); });
            Assert.StartsWith("Unknown comport.", Ui.Answer(DialogResult.Yes));
            Assert.Equal("Pass", Ui.Answer(DialogResult.OK));
        }
    }

    [Theory]
    [InlineData("A3", 7)]    // the series ID the drive reports
    [InlineData("V3", 11)]
    [InlineData("H3", 20)]
    [InlineData("E3", 16)]
    public void EachKnownKindIsFlashedThroughTheUsbPort(string kind, ushort series)
    {
        string image = FirmwareImage.Write(folder, kind, DeviceId);
        using (var drive = new DeviceSim.SerialDrive(DeviceId, series, Path.Combine(folder, "USB-VID_05DD&PID_0603", "tty"), Path.Combine(folder, "SCI", "tty"), Path.Combine(folder, "USB-VID_1CBE&PID_00FF", "tty")))
        using (Ui ui = Window())
        {
            ui.Run(() => ((FrmMain)ui.Form).LoadImage(image));
            ui.Run(() => ui.Control<Button>("btnStart").PerformClick());
            Assert.Equal("Update OK", Ui.Answer(DialogResult.OK));
            // Not verified here: E3 sends its loader to the boot port with acknowledges, which the
            // stand-in's boot ROM does not give.
            if (kind == "E3")
                return;
            Ui.Until(() => ui.Run(() => ui.Control<Button>("btnStart").Enabled));
            if (kind == "A3" || kind == "H3")
            {
                // A3, and H3 built on it, send their loader with no autobaud (UpgraderA3.StartVerify):
                // through the TI USB boot loader, which the drive shows in boot mode, not through a serial adapter.
                Port("VID_1CBE&PID_00FF", "USB-VID_1CBE&PID_00FF");
                ui.Run(() => ui.Control<Button>("btnRefresh").PerformClick());
                Ui.Until(() => Ports(ui).Length == 3);
                int boot = Array.FindIndex(Ports(ui), p => p.Contains("VID_1CBE&PID_00FF"));
                ui.Run(() => { ui.Control<ComboBox>("cbPort").SelectedIndex = boot; ui.Control<ComboBox>("cbOperation").SelectedIndex = 1; ui.Control<Button>("btnStart").PerformClick(); });
                Assert.Equal("Pass", Ui.Answer(DialogResult.OK));
                return;
            }
            ui.Run(() => { ui.Control<ComboBox>("cbPort").SelectedIndex = 0; ui.Control<ComboBox>("cbOperation").SelectedIndex = 1; ui.Control<Button>("btnStart").PerformClick(); });
            Assert.StartsWith("Unknown comport.", Ui.Answer(DialogResult.Yes));
            Assert.Equal("Pass", Ui.Answer(DialogResult.OK));
        }
    }

    [Fact]
    public void AFileOfAnUnknownKindIsRefused()
    {
        string image = FirmwareImage.Write(folder, "B3", DeviceId, "xyz");
        using (Ui ui = Window())
        {
            ui.Form.BeginInvoke(new Action(() => ((FrmMain)ui.Form).LoadImage(image)));
            Assert.Equal("This version of this file is not compatible with the version of tool, please upgrade tool.", Ui.Answer(DialogResult.OK));
            Assert.Equal("", ui.Run(() => ui.Control<TextBox>("tbFile").Text));
            Assert.False(ui.Run(() => ui.Control<Button>("btnStart").Enabled));
        }
    }

    [Fact]
    public void WithoutAWindowAFailedUpdateWritesFailAndWhatWasFoundToTheResultFile()
    {
        string output = Path.Combine(folder, "result.txt");
        typeof(FrmMain).Assembly.GetType("RalleTix.Program").GetField("OutputFilePath").SetValue(null, output);
        MainController controller = new MainController(null);
        controller.CreateDfuModel("B3");
        controller.LoadImgFile(FirmwareImage.Write(folder, "B3", DeviceId));
        controller.open_flag = true;
        controller.RefreshPortList();
        Assert.Equal("COM2", controller.SelectedPort.Id);

        File.Delete(Path.Combine(folder, "COM2"));
        controller.StartUpgrade();

        string[] lines = File.ReadAllLines(output);
        Assert.Equal("Fail", lines[0]);
        Assert.Equal("Obledex.Solradex.Dfu.DfuException: Communications Port (COM2) does not exist.", lines[1]);
        Assert.Contains("tmpPort = SCI", lines);
    }
}
