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

        /// <summary>A C2000 drive's description file with an Ethernet port, in the device data folder as the program finds it.</summary>
        private static string InstallDdf()
        {
            string folder = Path.Combine(DdfManager.GetDdfFolder(), "0006");
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, DdfManager.GetDdfName(PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode.Vfd, "0x00002342") + ".ddf");
            // As the parser reads a DDF file: the "0.6" header line, then the Base64 of the XML with
            // the count of its 'I', 'a' and 'n' characters written into it at the index of that count.
            string text = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(@"<DDF>
  <File><Content><BuilderDescr DDFContentVer=""1"" /></Content></File>
  <Product><OrigVersion FWVer=""1.00"">
    <ProdIdent VendorCode=""0x01"" ProdCate=""Drive"" ProdClass=""VFD"" ProdSeries=""C"" ProdSubseries=""VFD-C2000"" ProdType=""VFD-C2000"" ProdCode=""0x00002342"" />
    <ProdDescr ProdFuncName=""VFD"" ProdDescrName=""C2000 drive"" ProdDescrName_CHS="""" ProdDescrName_CHT="""" />
  </OrigVersion></Product>
  <Parameter><OrigVersion FWVer=""1.00""><Group /></OrigVersion></Parameter>
  <Communication><OrigVersion FWVer=""1.00"">
    <Port DefPCCommPortId=""1""><Port-1 Id=""1"" Name=""LAN"" DefItemNum=""1"" IsFwdEnb=""0"" IsPortScanEnb=""0"">
      <Item-1 InterfaceType=""Ethernet"" ProtocolType=""ModbusTcp"" DefIPNum=""127.0.0.1"" DefPortNum=""502"" DefStationNum=""1"" /></Port-1></Port>
    <Baudrate><Baud-1 bps=""38400"" /></Baudrate><Format><Format-1 Type=""8,E,1"" /></Format><ProtocolMode><Mode-1 Mode=""RTU"" /></ProtocolMode>
  </OrigVersion></Communication>
  <Register><OrigVersion FWVer=""1.00"" /></Register>
  <Exception><OrigVersion FWVer=""1.00"" /></Exception>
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
    }
}
