using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DeviceSim;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.Connector;
using PelreLin.DranoVel.Communication.Driver;
using PelreLin.DranoVel.Communication.Protocol;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.SysInformation;
using PelreLin.DranoVel.Solradex.Device;
using PelreLin.DranoVel.Solradex.Function.Communication;
using PelreLin.DranoVel.UIFramework;
using Xunit;

/// <summary>
/// A servo drive of the main application (a B2 drive) against a drive stand-in: a Modbus device
/// on 127.0.0.1 whose registers are the drive's parameters (Pg-ii at g * 0x100 + ii * 2, two
/// registers, the low word first), reached through the communication manager stand-in.
/// </summary>
public class SolradexDriveTests : IDisposable
{
    private const string ProductCode = "0x05A003";   // B2L
    private readonly ModbusTcpDevice drive = new ModbusTcpDevice();
    private readonly CommgrHost manager = new CommgrHost();
    private readonly SolradexDevice device;
    private readonly List<SolradexDevice> devices = new List<SolradexDevice>();

    public SolradexDriveTests()
    {
        if (!UriParser.IsKnownScheme("pack"))
        {
            UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);
        }
        var languageManager = new LanguageManager();
        languageManager.AddResource(new NoTexts());
        languageManager.ChangeLanguage("en-US", false);
        UIFrameworkManager.LanguageManager = languageManager;
        try
        {
            manager.AddDriver(new CommgrDriver { DriverName = "Ethernet1", DriverId = 3, DriverType = CommgrDriverType.Ethernet }, "127.0.0.1:" + drive.Port);
            device = Open(ProductCode);
        }
        catch
        {
            manager.Dispose();
            drive.Dispose();
            throw;
        }
    }

    private SolradexDevice Open(string productCode)
    {
        var device = Create(productCode);

        // The drive is reached through the communication manager: the link of the drive's
        // communication goes to the manager's driver 3, which passes it on to the stand-in.
        var communication = (SolradexCommunication)device.Communication;
        communication.Setup.SerialPortSetup.SetupData.PortName = "COM1";
        Assert.True(communication.Setup.SerialPortSetup.Apply());
        communication.ModbusComm.Connector = new CommgrClient();
        communication.ModbusComm.Protocol = new CommgrRTU(1, 3, "127.0.0.1", (ushort)drive.Port);
        communication.ModbusComm.ReceiveTimeout = 2000;
        communication.Connect();
        return device;
    }

    /// <summary>The drive as the main application's "add device" makes it from its description file (the product class names the device type).</summary>
    private SolradexDevice Create(string productCode, bool customPort = false)
    {
        InstallDdf(productCode, customPort);
        var device = Assert.IsType<SolradexDevice>(PelreLin.DranoVel.DranoVel.Common.Device.DeviceCommonFunctionManager.CreateDeviceByDDF("0003", productCode, "1.00"));
        devices.Add(device);
        return device;
    }

    public void Dispose()
    {
        // Without a tree node Offline leaves the monitor polling: Dispose stops it, so that no poll
        // reaches the manager of a later test.
        devices.ForEach(d => d.Dispose());
        manager.Dispose();
        drive.Dispose();
    }

    private void SetParameter(int group, int item, int value)
    {
        int address = (group << 8) + item * 2;
        drive[address] = (ushort)value;
        drive[address + 1] = (ushort)(value >> 16);
    }

    private int Parameter(int group, int item) => drive[(group << 8) + item * 2] | (drive[(group << 8) + item * 2 + 1] << 16);

    [Fact]
    public void ParametersAreReadFromAndWrittenToTheDrive()
    {
        SetParameter(1, 1, 0x0002);
        Assert.True(device.ParameterSetting.GetValue(1, 1, out double controlMode));
        Assert.Equal(2, controlMode);

        Assert.True(device.ParameterSetting.SetValue(2, 4, "500", false, false));
        Assert.Equal(500, Parameter(2, 4));
        Assert.False(device.ParameterSetting.SetValue(2, 4, "70000", false, false));   // above the maximum
        Assert.Equal(500, Parameter(2, 4));
    }

    [Fact]
    public void ErrorInformationShowsTheCurrentAlarmAndTheHistory()
    {
        SetParameter(0, 1, 0x009);
        SetParameter(4, 0, 0x009);
        SetParameter(4, 1, 0x013);

        device.SystemInfoManager.RefreshData(SystemErrorInfoDataContext.ErrorInformation);

        Assert.Equal(new[] { "AL009" }, Array.ConvertAll(device.SystemInfoManager.CurrentErrorList, e => e.ErrorCode));
        Assert.Equal(new[] { "AL009", "AL013" }, Array.ConvertAll(device.SystemInfoManager.HistoryErrorList, e => e.ErrorCode));
    }

    [Fact]
    public void MonitorOnlineFollowsServoStateAndAlarm()
    {
        SetParameter(0, 0x2E, 0x0002);   // P0-46: servo on
        SetParameter(0, 1, 0x022);       // P0-01: alarm AL022
        device.Online();

        Assert.True(WaitFor(() => device.DeviceStatus == PelreLin.DranoVel.Product.Function.DeviceStatus.RUN && device.HasDeviceError));
        SetParameter(0, 0x2E, 0);
        SetParameter(0, 1, 0);
        Assert.True(WaitFor(() => device.DeviceStatus == PelreLin.DranoVel.Product.Function.DeviceStatus.STOP && !device.HasDeviceError));
    }

    [Fact]
    public void DeviceConfigurationUploadsAndDownloadsTheControlMode()
    {
        var configuration = new PelreLin.DranoVel.Solradex.Function.Configuration.SolradexDeviceConfiguration(device.ParameterSetting.SolradexResource);
        SetParameter(1, 1, 0x0002);   // S mode
        configuration.ConfigControl.Upload();
        Assert.Equal(PelreLin.DranoVel.Solradex.Function.Configuration.SolradexConfigurationControlMode.S, configuration.ControlMode);
        Assert.True(configuration.ConfigSCommandAndFilter.IsEnabled);

        configuration.ConfigControl.ControlMode = PelreLin.DranoVel.Solradex.Function.Configuration.SolradexConfigurationControlMode.PR;
        configuration.ConfigControl.Download();
        Assert.Equal(0x0001, Parameter(1, 1));
    }

    [Fact]
    public void AnalogMonitoringOutputPageReadsBothMonitorsOnUpload()
    {
        var configuration = new PelreLin.DranoVel.Solradex.Function.Configuration.SolradexDeviceConfiguration(device.ParameterSetting.SolradexResource);
        var page = configuration.ConfigAnalogMonitoringOutput;
        SetParameter(1, 3, 0x3);    // P1-03: both monitors reversed
        SetParameter(0, 3, 0x21);   // P0-03: monitor 1 item 2, monitor 2 item 1
        page.Upload();

        var monitors = page.MonItemCollection.Cast<PelreLin.DranoVel.Solradex.Function.Configuration.MonItem>().ToArray();
        Assert.Equal(new[] { 1, 1 }, monitors.Select(m => (int)m.PolarityDir));
        Assert.Equal(new[] { 2, 1 }, monitors.Select(m => (int)m.MonitoringOutputItem));
    }

    [Fact]
    public void SpeedLimitPageReadsAndWritesTheSpeedRegisters()
    {
        var configuration = new PelreLin.DranoVel.Solradex.Function.Configuration.SolradexDeviceConfiguration(device.ParameterSetting.SolradexResource);
        var page = (PelreLin.DranoVel.Solradex.Function.Configuration.ConfigSpeedLimit)configuration.GetConfigTool(
            PelreLin.DranoVel.Solradex.Function.Configuration.ConfigSpeedLimit.TOOL_NAME);
        SetParameter(1, 9, 1500);
        SetParameter(1, 55, 3000);
        page.Upload();
        Assert.Equal("1500", page.SpeedRegister1.BufferValue);
        Assert.Equal("3000", page.MaxMotorSpeed);

        page.SpeedRegister2.BufferValue = "-2500";
        page.Download();
        Assert.Equal(-2500, Parameter(1, 10));
    }

    [Fact]
    public void GainTuningComputesTheGainsFromTheBandwidthAndWritesThemToTheDrive()
    {
        // Tuning is a node of A2 drives; the tuning screen's view model over its gain tuning, as the
        // tuning node and the plug-in join them. The gain tuning the tuning node makes (SolradexTuning.InitResource)
        // is handed out only by its node's double-click, which opens its WPF view (061's SolradexGainTuningView):
        // the test makes one as InitResource does.
        SolradexDevice a2 = Open("0x04A003");   // A2L
        var gainTuning = new PelreLin.DranoVel.Solradex.Function.Tuning.SolradexGainTuning(a2.Tuning);
        var viewModel = new PelreLin.DranoVel.Solradex.View.Wpf.Function.Tuning.SolradexGainTuningViewModel(gainTuning)
        {
            InertiaRatio = "2",
            Bandwidth = "100",
            CurrentRigidHolding = "1.0",
        };
        viewModel.OnGainComputeCommand();
        viewModel.DownloadGainParmsToDevice();

        Assert.Equal(157, Parameter(2, 0));    // position loop gain: 1.57 x bandwidth
        Assert.Equal(628, Parameter(2, 4));    // speed loop gain: 6.28 x bandwidth
        Assert.Equal(100, Parameter(2, 6));    // bandwidth x rigidity
        Assert.Equal(2, Parameter(1, 37));
    }

    [Fact]
    public void GainTuningDownloadFailsWhenAnEarlierNotchFilterIsRefused()
    {
        // ARS off: the tuning screen writes notch filters 1 to 3. The first filter's depth holds
        // text that is no number; the filters after it are written.
        SolradexDevice a2 = Open("0x04A003");   // A2L
        var gainTuning = new PelreLin.DranoVel.Solradex.Function.Tuning.SolradexGainTuning(a2.Tuning);
        var viewModel = new PelreLin.DranoVel.Solradex.View.Wpf.Function.Tuning.SolradexGainTuningViewModel(gainTuning);
        Assert.Equal(PelreLin.DranoVel.Solradex.Function.Tuning.AutoResonanceSuppressionMode.Disable, gainTuning.ARSMode);
        gainTuning.NotchFilterItems[0].Depth.BufferValue = "x";

        Assert.False(viewModel.DownloadNotchFilterItemFromDevice());
    }

    [Fact]
    public void InertiaEstimationPutsBackTheAccelerationTimesAndTheCommunicationTimeout()
    {
        SolradexDevice a2 = Open("0x04A003");   // A2L
        SetParameter(1, 34, 200);
        SetParameter(1, 35, 300);
        SetParameter(5, 20, 50);
        SetParameter(5, 21, 60);
        SetParameter(3, 4, 20);   // P3-04: communication timeout
        var estimation = a2.Tuning.SolradexInertiaEstimation;
        Assert.True(estimation.BackUpParams());
        Assert.True(estimation.InitialACC_DEC_SCurveParams());   // P5-20/21 take P1-34/35
        Assert.Equal(200, Parameter(5, 20));

        Assert.True(estimation.RecoverBackUpParams());
        Assert.Equal(new[] { 50, 60, 20 }, new[] { Parameter(5, 20), Parameter(5, 21), Parameter(3, 4) });
    }

    [Fact]
    public void JogOfTheInertiaEstimationSetsItsSpeedAndMovesAndStopsTheMotor()
    {
        // The inertia estimation page of an A2 drive; its jog buttons write P4-05 as below.
        SolradexDevice a2 = Open("0x04A003");   // A2L
        var estimation = a2.Tuning.SolradexInertiaEstimation;
        Assert.True(estimation.InitialJogSpeedParams("300"));
        Assert.Equal(300, Parameter(5, 60));
        Assert.Equal(300, Parameter(5, 61));

        foreach (int jog in new[] { 4998, 4999, 0 })   // reverse, forward, stop
        {
            estimation.P4_05JogOperation.BufferValue = jog.ToString();
            Assert.True(a2.Tuning.DownloadSolradexConfigParmToDevice(estimation.P4_05JogOperation));
            Assert.Equal(jog, Parameter(4, 5));
        }
    }

    [Fact]
    public void DeviceConfigurationPagesFindTheirViewPlugins()
    {
        // 060 scans the DLLs beside the program whose names hold "Solradex" (061's views are
        // placed there by the build); each page and the tuning screen ask for the plug-in named
        // like them. Only the plug-ins are made: their views are WPF controls.
        foreach (string name in new[]
        {
            PelreLin.DranoVel.Solradex.Function.Configuration.ConfigControl.TOOL_NAME,
            PelreLin.DranoVel.Solradex.Function.Configuration.ConfigSpeedLimit.TOOL_NAME,
            PelreLin.DranoVel.Solradex.Function.Configuration.ConfigCommunication.TOOL_NAME,
            PelreLin.DranoVel.Solradex.Function.Configuration.ConfigAnalogMonitoringOutput.TOOL_NAME,
            PelreLin.DranoVel.Solradex.Function.Tuning.SolradexGainTuning.NODE_NAME,
            PelreLin.DranoVel.Solradex.Function.ECam.SolradexECam.NODE_NAME,
            PelreLin.DranoVel.Solradex.Function.Oscilloscope.SolradexOscilloscope.NODE_NAME,
        })
        {
            var plugin = PelreLin.DranoVel.Solradex.Plugin.SolradexPluginService.CreatePluginInstance(
                typeof(PelreLin.DranoVel.Solradex.Plugin.ISolradexPluginView).Name, name);
            Assert.True(plugin is PelreLin.DranoVel.Solradex.Plugin.ISolradexPluginView, name);
            Assert.Equal(name, plugin.Name);
        }
        Assert.Null(PelreLin.DranoVel.Solradex.Plugin.SolradexPluginService.CreatePluginInstance(
            typeof(PelreLin.DranoVel.Solradex.Plugin.ISolradexPluginView).Name, "SolradexConfigAnalogIo"));
    }

    [Fact]
    public void OscilloscopeCapturesWhatTheDriveStreamsOnItsCustomPort()
    {
        // An A2 drive on its CN4 serial port, whose custom protocol carries the scope stream.
        string link = Path.Combine(Path.GetTempPath(), "solradex-" + Guid.NewGuid().ToString("N"), "CN4");
        using (var scopeDrive = new ScopeDrive(link, 0, 8))
        {
            scopeDrive[0x0010] = 5;
            SolradexDevice a2 = Create("0x04A006", true);   // A2E
            var communication = (SolradexCommunication)a2.Communication;
            try
            {
                communication.Setup.SerialPortSetup.SetupData.PortName = link;
                Assert.True(communication.Setup.SerialPortSetup.Apply());
                Assert.True(communication.Connect());
                // The drive's oscilloscope, as the device makes it for A2 and B2 drives.
                var scope = a2.Oscilloscope;
                scope.SamplingFrequency = 8000;
                // Started as the view plug-in's view model starts it (its view, 155's chart, is WPF).
                new PelreLin.DranoVel.Solradex.Function.Oscilloscope.SolradexOscilloscopeViewModel(scope).StartCommand.Execute(null);
                Assert.True(scope.IsCapturing);
                Assert.True(WaitFor(() => !scope.IsCapturing, 300));   // stops by itself when one second is captured

                Assert.Equal(0, scopeDrive[0x0010]);   // P0-08: 8 kHz
                var channels = scope.ChannelGroup.DeviceChannels.ToArray();
                Assert.Equal(4, channels.Length);
                Assert.All(channels, c => Assert.Equal(8000, c.SourceSequence.Count));
                Assert.Equal(7999 * 3, channels[2].SourceSequence.GetY(7999));
                Assert.Equal(TimeSpan.FromSeconds(7999 * 0.000125), channels[2].SourceSequence.GetX(7999));
            }
            finally
            {
                communication.Disconnect();
            }
        }
    }

    [Fact]
    public void InertiaEstimationTakesTheStopAndServoOnFunctionsOffTheDigitalInputs()
    {
        // Before the estimation jogs the motor, P3-06 (inputs set by communication) gets every
        // input but those whose function (low byte of P2-10.., P2-36..) is servo on, a limit or stop.
        SolradexDevice a2 = Open("0x04A003");   // A2L
        SetParameter(2, 10, 0x101);   // DI1: servo on
        SetParameter(2, 11, 0x102);   // DI2: alarm reset
        SetParameter(2, 13, 0x122);   // DI4: reverse limit
        SetParameter(2, 37, 0x021);   // EDI10: emergency stop
        var estimation = a2.Tuning.SolradexInertiaEstimation;
        Assert.True(estimation.InitialGainModeParams());   // takes the maximum of P3-06
        Assert.True(estimation.InitialDIEDIParams());
        Assert.Equal(0x3FFF & ~0x001 & ~0x008 & ~0x200, Parameter(3, 6));
    }

    [Fact]
    public void InertiaEstimationWritesItsPrPathsToTheDrive()
    {
        SolradexDevice a2 = Open("0x04A003");   // A2L
        Assert.True(a2.Tuning.SolradexInertiaEstimation.InitialPRPathParams());
        Assert.Equal(new[] { 0x101003, 0x101003, 7, 1 }, new[] { Parameter(6, 2), Parameter(6, 4), Parameter(6, 6), Parameter(6, 7) });
    }

    [Fact]
    public void PrStatementTakesHexOperandsInDecimalAndListsEachPrOnce()
    {
        // A PR statement as the PR editor builds it from the codes of the drive's PR program.
        var statement = new PelreLin.DranoVel.Solradex.Function.Pr.SolradexStatement(5);
        Assert.True(statement.AddOperation("P@0x1A", "C@0x10", "P@0x20", PelreLin.DranoVel.Solradex.Function.Pr.SolradexStatement.GetOperatorSymbol(87), true));
        Assert.True(statement.SetIfStatement("P@26", "C@3", "PR#7", PelreLin.DranoVel.Solradex.Function.Pr.SolradexStatement.GetCompareSymbol(20)));
        statement.AddPrNum(3);
        statement.AddPrNum(5);

        var add = statement.GetExpression(0);
        Assert.Equal(("P@26", "C@16", "P@32", "+"), (add.strOpA, add.strOpB, add.strOpC, add.strSymbol));
        Assert.Equal(">=", statement.GetExpression(1).strSymbol);
        Assert.Equal(2, statement.GetPrList(out int[] prs));
        Assert.Equal(new[] { 3, 5 }, prs);
    }

    [Fact]
    public void ECamOfTheDriveModuleGivesTheCurveThroughItsTablePoints()
    {
        // The drive module's E-CAM node, as the device adds it.
        var ecam = ((PelreLin.DranoVel.Solradex.Function.ECam.SolradexECam)device.FunctionNode["E-CAM"]).ECam;
        ecam.Table.Insert(1, new PelreLin.DranoVel.Motion.Kinematics.Cam.ECamData(180, 300, PelreLin.DranoVel.Motion.Kinematics.Curve.CurveType.CubicSpline));
        var points = ecam.GetDigitalCurvePoints(90);
        Assert.Equal(new double[] { 0, 90, 180, 270, 360 }, points.Select(p => p.X));
        Assert.Equal(0, points[0].Y, 6);
        Assert.Equal(300, points[2].Y, 6);
        Assert.Equal(1000, points[4].Y, 6);
    }

    [Fact]
    public void ParameterFileOfGroupsReadFromTheDriveReplacesTheDescriptionFileGroups()
    {
        // A project file of the earlier layout (no FormatVersion) whose groups were read from the
        // drive itself: on load its groups take the place of those of the description file.
        var group = new System.Xml.Linq.XElement("ParameterGroup", new System.Xml.Linq.XAttribute("Id", "0"), new System.Xml.Linq.XAttribute("Name", "P0.XXX"),
            new System.Xml.Linq.XAttribute("Attribute", "0"), new System.Xml.Linq.XAttribute("needUpdateConfigurationData", true),
            new System.Xml.Linq.XElement("Param", new System.Xml.Linq.XAttribute("Address", "0"), new System.Xml.Linq.XAttribute("Maximum", "FFFF")));
        device.ParserDeviceToolsXML(new System.Xml.Linq.XElement("SolradexDevice", new System.Xml.Linq.XElement("ParameterSetting", group)));

        Assert.True(device.ParameterSetting.NeedUpdateConfigurationData);
        Assert.Single(Assert.Single(device.ParameterSetting.Groups).Parameters);
    }

    /// <summary>The CN4 port of A2 drives: the custom protocol (HCT), which carries the scope stream.</summary>
    private const string CustomPort = @"<Port-2 Id=""2"" Name=""CN4"" DefItemNum=""1"" IsFwdEnb=""0"" IsPortScanEnb=""0"">
      <Item-1 InterfaceType=""RS-232"" ProtocolType=""HCT"" DefBaud=""1"" DefFormat=""1"" SupportedBauds=""1"" DefStationNum=""1"" DefMode=""RTU"" /></Port-2>";

    /// <summary>The drive's oscilloscope: four channels, 8 or 16 kHz set by P0-08, one default group.</summary>
    private static readonly string Scope = @"<ProdFunSup><Oscilloscope ChannelNumber=""4"" RecordTime=""10"">
      <SamplingFrequencySetting SettingParameter=""P0-08""><SamplingFrequencies><F-1 Frequency=""8000"" SettingValue=""0"" /><F-2 Frequency=""16000"" SettingValue=""1"" /></SamplingFrequencies></SamplingFrequencySetting>
      <ChannelSetting>" + string.Concat(Enumerable.Range(0, 4).Select(i => $@"<C-{i} Index=""{i}"" SettingParameter=""P0-{18 + i}"" />")) + @"</ChannelSetting>
      <DeviceDataTypes><T-1 Name=""Normal"" /><T-2 Name=""Parameter"" /></DeviceDataTypes>
      <NormalItems><N-1 Name=""Speed"" Name_CHT="""" Name_CHS="""" MonitorIndex=""1"" Scale=""1"" Unit=""r/min"" /></NormalItems>
      <QuickSettings><Q-1 Index=""1"" Name=""Default_"" Name_CHT="""" Name_CHS="""">" + string.Concat(Enumerable.Range(0, 4).Select(i =>
        $@"<I-{i} Index=""{i}"" IsEnable=""1"" Is32bit=""0"" DeviceDataType=""Normal"" ItemValue=""1"" SubItemValue="""" MonitorIndex="""" />")) + @"</Q-1></QuickSettings>
      <Monitor MinIndex=""0"" MaxIndex=""100"" />
    </Oscilloscope></ProdFunSup>";

    /// <summary>The program's texts are not in the tree: every text is empty.</summary>
    private class NoTexts : PelreLin.DranoVel.UIFramework.Globalization.ILanguageResource
    {
        public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
        public string BaseName => "Common";
        public string GetString(string name) => null;
    }

    private static bool WaitFor(Func<bool> condition, int tenths = 100)
    {
        for (int i = 0; i < tenths && !condition(); i++)
        {
            Thread.Sleep(100);
        }
        return condition();
    }

    /// <summary>
    /// The drive's description file, with the parameters the jobs use, in the device data folder
    /// beside the tests, as the program finds it.
    /// </summary>
    internal static string InstallDdf(string productCode, bool customPort = false)
    {
        string folder = Path.Combine(DdfManager.GetDdfFolder(), "0003");
        Directory.CreateDirectory(folder);
        string path = Path.Combine(folder, DdfManager.GetDdfName(PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode.Solradex, productCode) + ".ddf");
        // As the parser reads a DDF file: the "0.6" header line, then the Base64 of the XML with
        // the count of its 'I', 'a' and 'n' characters written into it at the index of that count.
        string text = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Ddf(productCode, customPort)));
        int count = System.Linq.Enumerable.Count(text, c => c == 'I' || c == 'a' || c == 'n');
        File.WriteAllText(path, "0.6\n" + text.Insert(count, count.ToString()));
        DdfManager.RefreshDeviceDbAndXml(DdfManager.GetDeviceXmlPath(), "1.0");
        return path;
    }

    // Parameters: number (group * 1000 + item), address, attribute, minimum, maximum, default.
    private static readonly (int Group, int Item, string Attr, int Min, int Max, int Def)[] Parameters = new (int, int, string, int, int, int)[]
    {
        (0, 0, "0x0000", 0, 0xFFFF, 0), (0, 1, "0x0001", 0, 0xFFFF, 0), (0, 8, "0x0000", 0, 1, 0), (0, 0x2E, "0x0001", 0, 0xFFFF, 0),
        (2, 8, "0x0000", 0, 0xFFFF, 0), (2, 30, "0x0000", -8, 8, 0), (3, 6, "0x0000", 0, 0x3FFF, 0), (5, 1, "0x0000", 0, 0xFFFF, 0),
        (6, 2, "0x2000", 0, 0x7FFFFFFF, 0), (6, 4, "0x2000", 0, 0x7FFFFFFF, 0), (6, 6, "0x2000", 0, 0x7FFFFFFF, 0), (6, 7, "0x2000", 0, 0x7FFFFFFF, 0),
        (1, 1, "0x0000", 0, 0x110, 0), (1, 6, "0x0000", 0, 1000, 0), (1, 9, "0x0000", -6000, 6000, 100),
        (1, 10, "0x0000", -6000, 6000, 200), (1, 11, "0x0000", -6000, 6000, 300), (1, 55, "0x0000", 10, 6000, 5000), (1, 59, "0x0000", 0, 100, 0),
        (1, 74, "0x0000", 0, 0x1FF, 0),
        (1, 37, "0x0000", 0, 2000, 10),
        (2, 0, "0x0000", 0, 2047, 35), (2, 2, "0x0000", 0, 100, 50), (2, 4, "0x0000", 0, 20000, 500), (2, 6, "0x0000", 0, 1023, 100),
        (2, 25, "0x0000", 0, 1000, 2), (2, 26, "0x0000", 0, 1023, 0), (2, 49, "0x0000", 0, 0x1F, 0xB), (2, 89, "0x0000", 0, 100, 0),
        (4, 0, "0x0001", 0, 0xFFFF, 0), (4, 1, "0x0001", 0, 0xFFFF, 0), (4, 2, "0x0001", 0, 0xFFFF, 0),
        (4, 3, "0x0001", 0, 0xFFFF, 0), (4, 4, "0x0001", 0, 0xFFFF, 0),
        (4, 5, "0x0000", 0, 5000, 20), (5, 60, "0x0000", 0, 50000, 200), (5, 61, "0x0000", 0, 50000, 200),
    }.Concat(Numbers((0, 18, 20), (1, 34, 36), (2, 10, 17), (2, 23, 24), (2, 36, 41), (2, 43, 47), (2, 95, 97), (3, 3, 5), (5, 20, 21), (5, 40, 43), (6, 3, 3), (6, 5, 5), (0, 3, 3), (1, 3, 5))).ToArray();

    /// <summary>Plain parameters (0 to 65535, default 0), for the pages that take many.</summary>
    private static IEnumerable<(int, int, string, int, int, int)> Numbers(params (int Group, int First, int Last)[] ranges) =>
        ranges.SelectMany(r => Enumerable.Range(r.First, r.Last - r.First + 1).Select(i => (r.Group, i, "0x0000", 0, 0xFFFF, 0)));

    private static string Ddf(string productCode, bool customPort)
    {
        var groups = new System.Text.StringBuilder();
        var parameters = new System.Text.StringBuilder();
        foreach (int group in Parameters.Select(p => p.Group).Distinct().OrderBy(g => g))
        {
            var numbers = Array.FindAll(Parameters, p => p.Group == group);
            groups.Append($"<Grp-{group} Name=\"P{group}\" GroupAttr=\"0000\" ParamNo=\"{string.Join("|", Array.ConvertAll(numbers, p => (p.Group * 1000 + p.Item).ToString()))}\" />");
            foreach (var p in numbers)
            {
                parameters.Append($"<Param-{p.Group * 1000 + p.Item} Name=\"P{p.Group}-{p.Item:D2}\" Field=\"3\" UnitName=\"\" " +
                    $"Address=\"0x{(p.Group << 8) + p.Item * 2:X4}\" ParamAttr=\"{p.Attr}\" Min=\"{p.Min}\" Max=\"{p.Max}\" Default=\"{p.Def}\" />");
            }
        }
        return $@"<DDF>
  <File><Content><BuilderDescr DDFContentVer=""1"" /></Content></File>
  <Product><OrigVersion FWVer=""1.00"">
    <ProdIdent VendorCode=""0x01"" ProdCate=""Drive"" ProdClass=""SOLRADEX"" ProdSeries=""B2"" ProdType=""B2L"" ProdCode=""{productCode}"" />
    <ProdDescr ProdFuncName=""SERVO"" ProdDescrName=""B2L drive"" ProdDescrName_CHS="""" ProdDescrName_CHT="""" />{(customPort ? Scope : "")}
  </OrigVersion></Product>
  <Parameter><OrigVersion FWVer=""1.00""><Group>{groups}</Group><Param>{parameters}</Param></OrigVersion></Parameter>
  <Communication><OrigVersion FWVer=""1.00"">
    <Port DefPCCommPortId=""{(customPort ? 2 : 1)}""><Port-1 Id=""1"" Name=""CN3"" DefItemNum=""1"" IsFwdEnb=""0"" IsPortScanEnb=""0"">
      <Item-1 InterfaceType=""RS-485"" ProtocolType=""Modbus"" DefBaud=""1"" DefFormat=""1"" SupportedBauds=""1"" DefStationNum=""1"" DefMode=""RTU"" /></Port-1>{(customPort ? CustomPort : "")}</Port>
    <Baudrate><Baud-1 bps=""38400"" /></Baudrate><Format><Format-1 Type=""8,E,1"" /></Format><ProtocolMode><Mode-1 Mode=""RTU"" /></ProtocolMode></OrigVersion></Communication>
  <Register><OrigVersion FWVer=""1.00"" /></Register>
  <Exception><OrigVersion FWVer=""1.00"" /></Exception>
</DDF>";
    }
}
