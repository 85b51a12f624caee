using System;
using System.IO;
using System.Linq;
using DeviceSim;
using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Vfd.Device;
using PelreLin.DranoVel.Vfd.Function.Communication;
using PelreLin.DranoVel.Vfd.Function.Keypad;
using PelreLin.DranoVel.Vfd.Function.Parameter;
using PelreLin.DranoVel.Product.Function.Parameter;
using Xunit;

namespace DeviceFamilies.Tests
{
    /// <summary>
    /// VFD (163) jobs through the device the program builds from the drive's description file, its
    /// communication reconnected over Modbus TCP to a drive on 127.0.0.1.
    /// </summary>
    public class VfdTests
    {
        private const ushort C2000 = 0x0014;

        private class NoTexts : PelreLin.DranoVel.UIFramework.Globalization.ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        static VfdTests()
        {
            if (!UriParser.IsKnownScheme("pack"))
            {
                UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);
            }
            var languageManager = new PelreLin.DIAStudio.UIFramework.Globalization.LanguageManager();
            languageManager.AddResource(new NoTexts());
            languageManager.ChangeLanguage("en-US", false);
            UIFrameworkManager.LanguageManager = languageManager;
            UIFrameworkManager.ErrorListManager = new PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListManager();
        }

        // The drive's parameters in its description file (Pg-ii at g << 8 | ii): group, item, attribute
        // (0x0002: read-only), minimum, maximum, default, decimals.
        private static readonly (int Group, int Item, string Attr, int Min, int Max, int Def, int Dot)[] Parameters =
        {
            (0, 6, "0x0002", 0, 65535, 0, 2),      // P0-06 firmware version
            (0, 16, "0x0000", 0, 1, 0, 0),         // P0-16 load select
            (1, 1, "0x0000", 0, 60000, 1000, 2),   // P1-01 acceleration time, s
            (6, 17, "0x0002", 0, 65535, 0, 0), (6, 18, "0x0002", 0, 65535, 0, 0), (6, 19, "0x0002", 0, 65535, 0, 0),
            (6, 20, "0x0002", 0, 65535, 0, 0), (6, 21, "0x0002", 0, 65535, 0, 0), (6, 22, "0x0002", 0, 65535, 0, 0),   // P6-17..22 fault records
            (9, 0, "0x0000", 1, 254, 1, 0),        // P9-00 communication address
        };

        /// <summary>A C2000 drive's description file with an Ethernet port, in the device data folder as the program finds it.</summary>
        private static string InstallDdf()
        {
            string folder = Path.Combine(DdfManager.GetDdfFolder(), "0006");
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, DdfManager.GetDdfName(PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode.Vfd, "0x00002342") + ".ddf");
            // As the parser reads a DDF file: the "0.6" header line, then the Base64 of the XML with
            // the count of its 'I', 'a' and 'n' characters written into it at the index of that count.
            var groups = new System.Text.StringBuilder();
            var parameters = new System.Text.StringBuilder();
            foreach (var group in Parameters.GroupBy(p => p.Group))
            {
                groups.Append($"<Grp-{group.Key} Name=\"P{group.Key}\" GroupAttr=\"0000\" ParamNo=\"{string.Join("|", group.Select(p => p.Group * 1000 + p.Item))}\" />");
                foreach (var p in group)
                {
                    parameters.Append($"<Param-{p.Group * 1000 + p.Item} Name=\"P{p.Group}-{p.Item:D2}\" UnitName=\"\" Address=\"0x{(p.Group << 8) | p.Item:X4}\" " +
                        $"CmdAttr=\"{p.Attr}\" Min=\"{p.Min}\" Max=\"{p.Max}\" Default=\"{p.Def}\" DotNumber=\"{p.Dot}\" />");
                }
            }
            string text = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes($@"<DDF>
  <File><Content><BuilderDescr DDFContentVer=""1"" /></Content></File>
  <Product><OrigVersion FWVer=""1.00"">
    <ProdIdent VendorCode=""0x01"" ProdCate=""Drive"" ProdClass=""VFD"" ProdSeries=""C"" ProdSubseries=""VFD-C2000"" ProdType=""VFD-C2000"" ProdCode=""0x00002342"" />
    <ProdDescr ProdFuncName=""VFD"" ProdDescrName=""C2000 drive"" ProdDescrName_CHS="""" ProdDescrName_CHT="""" />
  </OrigVersion></Product>
  <Parameter><OrigVersion FWVer=""1.00""><Group>{groups}</Group><Param>{parameters}</Param></OrigVersion></Parameter>
  <Communication><OrigVersion FWVer=""1.00"">
    <Port DefPCCommPortId=""1""><Port-1 Id=""1"" Name=""LAN"" DefItemNum=""1"" IsFwdEnb=""0"" IsPortScanEnb=""0"">
      <Item-1 InterfaceType=""Ethernet"" ProtocolType=""ModbusTcp"" DefIPNum=""127.0.0.1"" DefPortNum=""502"" DefStationNum=""1"" /></Port-1></Port>
    <Baudrate><Baud-1 bps=""38400"" /></Baudrate><Format><Format-1 Type=""8,E,1"" /></Format><ProtocolMode><Mode-1 Mode=""RTU"" /></ProtocolMode>
  </OrigVersion></Communication>
  <Register><OrigVersion FWVer=""1.00"" /></Register>
  <Exception><OrigVersion FWVer=""1.00""><Error><Item-1 Code=""0x0007"" DescrName=""Over-voltage during acceleration"" DescrName_CHT=""Over-voltage during acceleration (zh-TW)"" /></Error></OrigVersion></Exception>
</DDF>"));
            int count = System.Linq.Enumerable.Count(text, c => c == 'I' || c == 'a' || c == 'n');
            File.WriteAllText(path, "0.6\n" + text.Insert(count, count.ToString()));
            DdfManager.RefreshDeviceDbAndXml(DdfManager.GetDeviceXmlPath(), "1.0");
            return path;
        }

        /// <summary>The drive's device, its Ethernet setup pointed at the drive on 127.0.0.1 and applied as the communication settings window does, then connected and verified.</summary>
        private static VfdDevice Connect(ModbusTcpDevice drive, out VerifyDeviceResultType result)
        {
            var device = new VfdDevice(new VfdDdf(InstallDdf()));
            var setup = device.Communication.Setup.EthernetSetup;
            setup.SetupData = new ModbusEthernetSetupData { IP = "127.0.0.1", Port = drive.Port, StationNumber = 1, ReceiveTimeOut = 1000, Protocol = ProtocolType.Modbus_TCP };
            Assert.True(setup.Apply());
            Assert.True(device.Communication.Connect());
            result = device.Communication.VerifyConnectedDevice();
            return device;
        }

        [Fact]
        public void Keypad_FrequencyAndRunGoToTheDrivesCommandWords()
        {
            using (var drive = new ModbusTcpDevice())
            {
                drive[VfdCommunication.SERIES_ADDRESS] = C2000;
                drive[VfdKeypad.STATUS_ADDRESS] = 0x0100 | 0x0200 | ((ushort)HOAMode.Auto << 10); // frequency and operation by communication
                drive[VfdKeypad.UPPER_FREQUENCY_ADDRESS] = 6000;
                var device = Connect(drive, out var result);
                Assert.Equal(VerifyDeviceResultType.Matched, result);

                Assert.True(device.VirtualKeyPad.SetFrequency(30, out var error), error?.ErrorCode.ToString());
                Assert.True(device.VirtualKeyPad.Run(out error), error?.ErrorCode.ToString());

                Assert.Equal(3000, drive[VfdKeypad.FREQUENCY_COMMAND_ADDRESS]);
                Assert.Equal((ushort)ExecutionCommand.Run, drive[VfdKeypad.COMMAND_ADDRESS]);
                Assert.False(device.VirtualKeyPad.SetFrequency(70, out error));
                Assert.Equal(keypadErrors.InvalidCommand, error.ErrorCode);
            }
        }

        [Fact]
        public void BackupRestore_TheDrivesBackupGoesToTheRestoreFileAndBackToTheDrive()
        {
            using (var drive = new ModbusTcpDevice())
            {
                drive[VfdCommunication.SERIES_ADDRESS] = C2000;
                drive[VfdCommunication.BACKUP_LENGTH_ADDRESS] = 3;
                drive[VfdCommunication.BACKUP_DATA_ADDRESS] = 0x1234;
                drive[VfdCommunication.BACKUP_DATA_ADDRESS + 1] = 0x0050;
                drive[VfdCommunication.BACKUP_DATA_ADDRESS + 2] = 0xFFFF;
                var device = Connect(drive, out _);
                string project = Path.Combine(Path.GetTempPath(), "vfd-" + Guid.NewGuid().ToString("N"));
                device.ProjectDirectory = () => project;
                var backup = device.ParameterBackupRestore;
                backup.Password = "42";

                Assert.True(backup.Backup(out string message), message);
                Assert.Equal(42, drive[VfdCommunication.BACKUP_PASSWORD_ADDRESS]);
                Assert.Equal(new[] { "1234", "0050", "FFFF" }, File.ReadAllLines(Path.Combine(backup.BackupRestorePath, backup.RestoreFileName)));

                drive[VfdCommunication.BACKUP_DATA_ADDRESS] = 0;
                Assert.True(backup.Restore(out var response), response?.ErrorCode);
                Assert.Equal(0x1234, drive[VfdCommunication.BACKUP_DATA_ADDRESS]);
                Assert.Equal(3, drive[VfdCommunication.BACKUP_COMMIT_ADDRESS]);

                // A refusal (result word not 0) is explained by the drive's error log.
                drive[VfdCommunication.BACKUP_RESULT_ADDRESS] = 1;
                drive[VfdCommunication.ERROR_LOG_COUNT_ADDRESS] = 1;
                drive[VfdCommunication.ERROR_LOG_ADDRESS] = 0x0100;
                drive[VfdCommunication.ERROR_LOG_ADDRESS + 2] = 7;
                Assert.False(backup.Restore(out response));
                Assert.Equal("0100", response.ErrorLogs.Single().ParamAddress);
                Assert.Equal("7", response.ErrorLogs.Single().ErrorCode);
                Directory.Delete(project, true);
            }
        }

        [Fact]
        public void CommunicationTestTool_ARegisterReadComesBackInTheReceivedList()
        {
            using (var drive = new ModbusTcpDevice())
            {
                drive[VfdCommunication.SERIES_ADDRESS] = C2000;
                drive[VfdCommunication.ERROR_CODE_ADDRESS] = 0x140C;
                var device = Connect(drive, out _);
                // What the tool's node opens: the view model of the communication test panel.
                var panel = new PelreLin.DranoVel.Vfd.Function.Communication.CommunicationTestTool.VfdCommunicationTestToolViewModel(device.CommunicationTestTool);
                Assert.Equal("010321000001", panel.Result);

                panel.SendResultCommand.Execute(null);

                var row = panel.ModbusReciveDataList.Single();
                Assert.Equal("2100H", row.Name);
                Assert.Equal("140C", row.HexValue);
                Assert.Equal("5132", row.DecValue);
            }
        }

        [Fact]
        public void CommunicationReconnect_AnotherSeriesOnTheLinkIsNotMatched()
        {
            using (var drive = new ModbusTcpDevice())
            {
                drive[VfdCommunication.SERIES_ADDRESS] = (ushort)(C2000 + 1);
                var device = Connect(drive, out var result);
                Assert.Equal(VerifyDeviceResultType.NotMatched, result);
                // The drive's function nodes count as connected only with a matched drive on the link.
                Assert.False(((PelreLin.DranoVel.Vfd.Function.VfdNodeBase)device.VirtualKeyPad).IsConnected);
            }
        }

        [Fact]
        public void Parameters_TheParameterNodeReadsAndWritesTheDrivesRegisters()
        {
            using (var drive = new ModbusTcpDevice())
            {
                drive[VfdCommunication.SERIES_ADDRESS] = C2000;
                drive[0x0101] = 1250;
                var device = Connect(drive, out _);
                var setting = device.ParameterSetting;   // the "ParameterSetting" node
                var acceleration = (VfdParameter)setting.GetParameter(1, 1);

                Assert.True(setting.GetValue(new IParameterItem[] { acceleration })[acceleration]);
                Assert.Equal("12.50", acceleration.ValueText);

                acceleration.BufferValueText = "30.00";
                Assert.True(setting.SetValue(new IParameterItem[] { acceleration })[acceleration]);
                Assert.Equal(3000, drive[0x0101]);
                Assert.Equal("30.00", acceleration.ValueText);

                // A value out of range is not sent, nor is a read-only parameter.
                acceleration.BufferValueText = "700.00";
                var firmware = (VfdParameter)setting.GetParameter(0, 6);
                firmware.BufferValue = 9;
                var results = setting.SetValue(new IParameterItem[] { acceleration, firmware });
                Assert.False(results[acceleration]);
                Assert.False(results[firmware]);
                Assert.Equal(3000, drive[0x0101]);
                Assert.Equal(0, drive[0x0006]);
            }
        }

        [Fact]
        public void ErrorCodes_TheDrivesErrorNamesAreReadInTheLanguageAskedFor()
        {
            InstallDdf();

            var codes = DeviceFileReader.GetErrorCodesRelatedToDeviceByProdClassProdCode("0006", "0x00002342", "1.00", LanguageType.ZH_TW);

            Assert.Equal("Over-voltage during acceleration (zh-TW)", codes.Single().ErrorCodeXml.Element("Item-1").Attribute("DescrName").Value);
        }

        [Fact]
        public void SystemErrorInfo_TheDrivesDataAndFaultsComeFromItsStatusWordsAndFaultRecords()
        {
            using (var drive = new ModbusTcpDevice())
            {
                drive[VfdCommunication.SERIES_ADDRESS] = C2000;
                drive[VfdCommunication.KW_ADDRESS] = 750;
                drive[VfdCommunication.RATED_VOLTAGE_ADDRESS] = 460;
                drive[VfdCommunication.RATED_CURRENT_ADDRESS] = 1800;
                drive[0x0006] = 105;   // P0-06 firmware 1.05
                drive[0x0900] = 3;     // P9-00 station 3
                drive[VfdCommunication.ERROR_CODE_ADDRESS] = 7;
                drive[0x0611] = 7;     // P6-17, the latest fault record
                drive[0x0612] = 2;
                var device = Connect(drive, out _);
                var info = device.SystemInfoManager;   // the "ErrorMessage" node

                info.RefreshSystemInformation();
                var data = info.SystemData.Single().Value;
                Assert.Equal("1.05", data["CMS_SystemErrorInfo_FIRMWAREVERSION"]);
                Assert.Equal("7.5", data["CMS_SystemErrorInfo_RATEDPOWER"]);
                Assert.Equal("460", data["CMS_SystemErrorInfo_RATEDVOLTAGE"]);
                Assert.Equal("18", data["CMS_SystemErrorInfo_RATEDCURRENT"]);
                Assert.Equal("3", data["CMS_SystemErrorInfo_COMMUNICATIONADDRESS"]);

                info.RefreshErrorInformation(false);
                var current = info.CurrentErrorList.Single();
                Assert.Equal("0007", current.ErrorCode);
                Assert.Equal("Over-voltage during acceleration", current.ErrorName);
                Assert.Equal(new[] { "0007", "0002" }, info.HistoryErrorList.Select(e => e.ErrorCode));

                // Reset with a fault still present keeps only the latest record.
                info.RefreshErrorInformation(true);
                Assert.Equal(new[] { "0007" }, info.HistoryErrorList.Select(e => e.ErrorCode));
            }
        }

        [Fact]
        public void Security_APasswordSetOnTheSecurityPageLocksTheDrivesPlcAndOnlyItUnlocksIt()
        {
            using (var drive = new VfdPlcDrive())
            {
                drive[VfdCommunication.SERIES_ADDRESS] = C2000;
                var device = Connect(drive, out _);
                Assert.NotNull(device.VfdSecurityManager);   // the "SEC_Security" node
                // What the security page joins: a connector on the drive's communication, its
                // callbacks set as the page's view models set them, and the process manager's
                // results handed to it as the security node subscribes them.
                var communication = (IVfdCommunication)device.Communication;
                var connector = new PelreLin.DranoVel.Vfd.Function.Security.VfdConnector(communication);
                var passwordStates = new System.Collections.Concurrent.BlockingCollection<bool>();
                connector.connectStatus = connected => { };
                connector.plcPassword = (isLocked, tries, initial) => passwordStates.Add(isLocked);
                connector.plcID = (isLocked, initial) => { };
                var manager = communication.ProcessManager;
                manager.OnFinishPasswordSettingEvent += connector.ProcessManager_OnFinishPasswordSettingEvent;
                manager.OnFinishPasswordCancelEvent += connector.ProcessManager_OnFinishPasswordCancelEvent;
                // Each result is awaited after the connector has taken it (handlers run in order).
                var results = new System.Collections.Concurrent.BlockingCollection<PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus>();
                manager.OnFinishPasswordSettingEvent += (message, status) => results.Add(status);
                manager.OnFinishPasswordCancelEvent += (message, status) => results.Add(status);
                bool Locked()
                {
                    Assert.True(results.TryTake(out _, 10000));
                    Assert.True(passwordStates.TryTake(out bool isLocked, 1000));
                    return isLocked;
                }

                connector.ConntectPlc(null, EventArgs.Empty);
                Assert.True(passwordStates.TryTake(out bool locked, 10000));
                Assert.False(locked);

                connector.CheckPassword("1234");
                Assert.True(Locked());
                Assert.Equal("1234", drive.Password);

                // A wrong password leaves the PLC locked; the right one opens it.
                connector.CheckPassword("4321");
                Assert.True(Locked());
                Assert.Equal("1234", drive.Password);
                connector.CheckPassword("1234");
                Assert.False(Locked());
                Assert.Null(drive.Password);
            }
        }

        private class Batch : PelreLin.DranoVel.UIFramework.Modules.SearchResults.IBatchInfo
        {
            public string FindRegister { get; set; }
            public string ReplaceRegister { get; set; }
            public int DevicePoint { get; set; }
            public PelreLin.DranoVel.UIFramework.Modules.SearchResults.IBatchInfo DeepCopy() => (Batch)MemberwiseClone();
        }

        [Fact]
        public void BatchReplace_PointsMissingInTheInputsAreMadeUpAfterTheGap()
        {
            // The C2000's X inputs run X0-X7, X10-X17, ...: X8 and X9 do not exist.
            var addresses = new PelreLin.DranoVel.IspProgramming.Address.IspDvpAddressManager(new PelreLin.DranoVel.Vfd.Function.Programming.AddressOption.VfdC2000AddressOptionManager());
            var batch = new Batch { FindRegister = "X7", ReplaceRegister = "X27", DevicePoint = 2 };

            var pairs = new PelreLin.DranoVel.Programming.UI.Utility.Function.BatchReplaceRegisterStrategy(addresses).GetRegisterPairs(new[] { batch });

            Assert.Equal(new[] { "X7>X27", "X10>X30" }, pairs.Select(p => p.Item1 + ">" + p.Item2));
        }

        [Fact]
        public void ScopeGroup_AnAddedChannelIsSavedAndLoadedBackWithItsChannelType()
        {
            var group = new PelreLin.DranoVel.Vfd.Function.Oscilloscope.VfdChannelGroup("Drive", "Drive", "Drive", 2, PelreLin.DranoVel.Vfd.Function.Oscilloscope.VfdChannelGroup.VfdChannelGroupType.Customize);
            group.AddChannel().ChannelType = PelreLin.DranoVel.SignalIO.ChannelDataType.Xyz;
            foreach (var channel in group.DeviceChannels)
            {
                channel.SelectedMNTRDefaultItem = new PelreLin.DranoVel.Vfd.Function.Oscilloscope.MNTRDefaultItem(null);
            }
            var xml = new System.Xml.Linq.XElement("ChannelGroup");
            group.AppendXml(xml);

            var loaded = PelreLin.DranoVel.Vfd.Function.Oscilloscope.VfdChannelGroup.ParseXml(xml);

            Assert.Equal(3, loaded.ChannelNumber);
            Assert.Equal(PelreLin.DranoVel.SignalIO.ChannelDataType.Xyz, loaded.GetDeviceChannel(2).ChannelType);
        }

        [Fact]
        public void ScopeWorker_StartsAgainAfterAnAbort()
        {
            int rounds = 0;
            var worker = new PelreLin.DranoVel.Vfd.Function.Oscilloscope.ThreadWorker(() => System.Threading.Interlocked.Increment(ref rounds), 1);
            worker.Start();
            Assert.True(System.Threading.SpinWait.SpinUntil(() => System.Threading.Volatile.Read(ref rounds) > 0, 5000));

            worker.Abort();
            System.Threading.Thread.Sleep(100);
            int before = System.Threading.Volatile.Read(ref rounds);
            worker.Start();

            Assert.True(System.Threading.SpinWait.SpinUntil(() => System.Threading.Volatile.Read(ref rounds) > before, 5000));
            worker.Stop();
        }
    }
}
