using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DeviceSim;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.Driver;
using ServoAutoGainTuning;
using Xunit;

/// <summary>
/// The servo tuning program against a motion controller stand-in with a drive, reached through
/// the communication manager stand-in; the project's files stand in a folder of the test's own.
/// </summary>
public class ServoAutoGainTuningTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "servotuning-" + Guid.NewGuid().ToString("N"));
    private readonly AhMotionController controller = new AhMotionController();
    private CommgrHost manager = new CommgrHost();

    public ServoAutoGainTuningTests()
    {
        Directory.CreateDirectory(folder);
        manager.AddDriver(new CommgrDriver { DriverName = "Ethernet1", DriverId = 3, DriverType = CommgrDriverType.Ethernet }, "127.0.0.1:" + controller.Port);
        Project("COMMMAN_INTERFACE_COMMGR");
        controller.SetDriveObject(0x2204, 0, 628);   // P2-04, speed loop gain: 100 Hz
        controller.SetDriveObject(0x2101, 0, 2);     // P1-01, the control mode before tuning
    }

    public void Dispose()
    {
        manager?.Dispose();
        controller.Dispose();
        Directory.Delete(folder, true);
    }

    private void Project(string comType) => File.WriteAllText(Path.Combine(folder, "Line1.ini"),
        "[Communication]\nComType=" + comType + "\nDriverID=3\nIpAddress=127.0.0.1\nRemotePort=" + controller.Port + "\nReceiveTimeoutMs=2000\nSlaveID=1\n");

    private string ProjectFile => Path.Combine(folder, "Line1.prj");

    private static string Value(Ui ui, string parameter, string list = "listViewParameters") => ui.Run(() =>
        ui.Control<ListView>(list).Items.Cast<ListViewItem>().First(i => i.Text == parameter).SubItems[1].Text);

    private static DevExpress.XtraEditors.SimpleButton Button(Ui ui, string name) => ui.Control<DevExpress.XtraEditors.SimpleButton>(name);

    [Fact]
    public void StartWithProjectInfoIniOpensTheAxisAndReadsItsGains()
    {
        string projectInfo = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProjectInfo.ini");
        File.WriteAllText(projectInfo, "[ProjectInfo]\nProjectPath=" + folder + "\nProjectName=Line1\nLanguageSysID=1033\nAxisID=2\n");
        Utils.ProjectInformation.ProjectPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
        controller.DriveStation = 2;
        try
        {
            using (Ui ui = new Ui(typeof(ServoTuningA2Form), args: new string[0]))
            {
                Assert.Contains("Axis ID: 2", ui.Run(() => ui.Form.Text));
                Ui.Until(() => Value(ui, "P2-04") == "628");
                Assert.Contains("100 Hz", ui.Run(() => ui.Control<Label>("labelBandWidth").Text));
            }
        }
        finally
        {
            File.Delete(projectInfo);
            Utils.ProjectInformation.AxisID = 1;
        }
    }

    [Fact]
    public void StartWithAProjectArgumentTakesTheProjectFromItsPathAndName()
    {
        using (Ui ui = new Ui(typeof(ServoTuningA2Form), args: new[] { ProjectFile }))
        {
            Assert.Contains("Axis ID: 1", ui.Run(() => ui.Form.Text));
            Ui.Until(() => Value(ui, "P2-04") == "628");
            Assert.Equal(folder, Utils.ProjectInformation.ProjectPath);
            Assert.Equal("Line1", Utils.ProjectInformation.ProjectName);
        }
    }

    [Theory]
    [InlineData("no manager", "The communication is not connected.")]
    [InlineData("no device", "Receiving data failed.")]
    [InlineData("simulator", "The simulator mode is not supported.")]
    [InlineData("model", "This controller does not support this function.")]
    [InlineData("firmware", "Please update it to 02.00.00 or later.")]
    [InlineData("servo type", "The connected servo drive is not correct.")]
    public void EachStartCheckStopsTheStartWithItsWarning(string failing, string warning)
    {
        switch (failing)
        {
            case "no manager": manager.Dispose(); manager = null; break;
            case "no device": controller.Dispose(); break;   // the manager finds the device's port closed
            case "simulator": Project("COMMMAN_INTERFACE_AH_SIMULATOR"); break;
            case "model": controller.CpuCode = 0x5881; break;
            case "firmware": controller.Firmware = new byte[] { 0x01, 0x00 }; break;
            case "servo type": controller.SetDriveObject(0x1000, 0, 0x00020191); break;
        }
        var main = new Thread(() => typeof(ServoTuningA2Form).Assembly.EntryPoint.Invoke(null, new object[] { new[] { ProjectFile } }));
        main.SetApartmentState(ApartmentState.STA);
        main.Start();
        Assert.Contains(warning, Ui.Answer(DialogResult.OK));
        Assert.True(main.Join(10000));
        Assert.DoesNotContain(Application.OpenForms.Cast<Form>().ToArray(), f => f is ServoTuningA2Form);
    }

    [Fact]
    public void GainTuningBacksUpTheDriveSettingsAndRestoresThemAfterwards()
    {
        controller.SetDriveObject(0x200A, 0, 1234);   // P0-10, monitored while the tuning is open
        using (Ui ui = new Ui(typeof(ServoTuningA2Form), args: new[] { ProjectFile }))
        {
            Ui.Until(() => Value(ui, "P2-04") == "628");
            ui.Run(() => ui.Control<DevExpress.XtraEditors.SimpleButton>("buttonOpenGainTuning").PerformClick());
            Ui.Until(() => ui.Run(() => ui.Control<DevExpress.XtraEditors.SimpleButton>("buttonCloseGainTuning").Enabled));
            Assert.Equal(1, controller.DriveObject(0x2101, 0));     // PR mode
            Ui.Until(() => Value(ui, "P0-10", "listViewMonitor") == "0x000004D2");
            ui.Run(() => ui.Control<DevExpress.XtraEditors.SimpleButton>("buttonCloseGainTuning").PerformClick());
            Ui.Until(() => ui.Run(() => ui.Control<DevExpress.XtraEditors.SimpleButton>("buttonOpenGainTuning").Enabled));
            Assert.Equal(2, controller.DriveObject(0x2101, 0));
        }
    }

    [Fact]
    public void AFullClosedLoopDriveStopsTheGainTuningAndTheAccessCodeIsGivenBack()
    {
        controller.SetDriveObject(0x214A, 0, 1);   // P1-74: full-closed loop
        using (Ui ui = new Ui(typeof(ServoTuningA2Form), args: new[] { ProjectFile }))
        {
            Ui.Until(() => Value(ui, "P2-04") == "628");
            ui.Run(() => Button(ui, "buttonOpenGainTuning").PerformClick());
            Assert.Equal("Receiving data failed.", Ui.Answer(DialogResult.OK));   // the control panel is not open yet
            Assert.False(controller.AccessCodeHandedOut);
        }
    }

    [Fact]
    public void TheSettingValueIsDownloadedToTheSelectedParametersAndReadBack()
    {
        using (Ui ui = new Ui(typeof(ServoTuningA2Form), args: new[] { ProjectFile }))
        {
            Ui.Until(() => Value(ui, "P2-04") == "628");
            ui.Run(() =>
            {
                ui.Control<ListView>("listViewParameters").Items.Cast<ListViewItem>().First(i => i.Text == "P2-00").Selected = true;
                ui.Control<TextBox>("textBoxSettingValue").Text = "35";
                Button(ui, "buttonDownloadParameters").PerformClick();
            });
            Ui.Until(() => Value(ui, "P2-00") == "35");
            Assert.Equal(35, controller.DriveObject(0x2200, 0));
            Assert.Equal(628, controller.DriveObject(0x2204, 0));   // not selected
        }
    }

    [Fact]
    public void AccDecTimesAndJogSpeedAreDownloaded()
    {
        using (Ui ui = new Ui(typeof(ServoTuningA2Form), args: new[] { ProjectFile }))
        {
            ui.Run(() =>
            {
                ui.Control<NumericUpDown>("numericAccTo3000Time").Value = 150;
                ui.Control<NumericUpDown>("numericJogSpeed").Value = 30;
                Button(ui, "buttonDownloadAccDecJogSpeed").PerformClick();
            });
            Ui.Until(() => controller.DriveObject(0x221E, 0) == -5 && !controller.AccessCodeHandedOut);   // P2-30, written last
            Assert.Equal(150, controller.DriveObject(0x2514, 0));       // P5-20
            Assert.Equal(150, controller.DriveObject(0x2122, 0));       // P1-34
            Assert.Equal(300, controller.DriveObject(0x253C, 0));       // P5-60, 0.1 r/min
        }
    }

    [Fact]
    public void ThePRRunStartsWithItsPositionAndIntervalAndStops()
    {
        using (Ui ui = new Ui(typeof(ServoTuningA2Form), args: new[] { ProjectFile }))
        {
            ui.Run(() =>
            {
                ui.Control<NumericUpDown>("numericPosition1").Value = 5000;
                ui.Control<NumericUpDown>("numericIntervalTime").Value = 300;
                Button(ui, "buttonStartPRRun").PerformClick();
            });
            Ui.Until(() => controller.DriveObject(0x2507, 0) == 1);    // P5-07: PR path 1
            Assert.Equal(5000, controller.DriveObject(0x2603, 0));      // P6-03
            Assert.Equal(300, controller.DriveObject(0x2529, 0));       // P5-41
            ui.Run(() => Button(ui, "buttonStopPRRun").PerformClick());
            Ui.Until(() => controller.DriveObject(0x2507, 0) == 1000 && !controller.AccessCodeHandedOut);
        }
    }

    [Fact]
    public void ServoOnOffAlarmResetAndJogReachTheDrive()
    {
        controller.SetDriveObject(0x2001, 0, 7);   // P0-01: an alarm
        using (Ui ui = new Ui(typeof(ServoTuningA2Form), args: new[] { ProjectFile }))
        {
            void Click(string button, ushort index, int expected)
            {
                ui.Run(() => ui.Control<DevExpress.XtraEditors.SimpleButton>(button).PerformClick());
                Ui.Until(() => controller.DriveObject(index, 0) == expected);
            }
            Click("buttonServoOn", 0x221E, 1);      // P2-30
            Click("buttonServoOff", 0x221E, 0);
            Click("buttonAlarmReset", 0x2001, 0);
            Click("buttonJogForward", 0x2405, 4999); // P4-05
            Click("buttonJogStop", 0x2405, 0);
        }
    }
}
