using System;
using System.IO;
using System.Linq;
using DeviceSim;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.Driver;
using PelreLin.DranoVel.PLC;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.Plc.DVP.Motion.Axis.Model;
using Xunit;

namespace Communication.Tests
{
    /// <summary>
    /// A DVP-ES3 controller of the main application (123's DVP_ES3) as the project creates it from its description
    /// file (DeviceCommonFunctionManager.CreateDeviceByDDF, tests/Plc.Tests' AsPlc), and its own communication set to
    /// the communication manager's Ethernet driver to a device stand-in.
    /// </summary>
    internal static class DvpEs3
    {
        public const string Code = "0x00003E53";

        /// <summary>The axis parameters the DVP axis binds (its Para_ names), all of them shown and sent.</summary>
        private static readonly string[] AxisParameters = typeof(GroupItem_ParaBindingDVP).GetProperties()
            .Where(x => x.Name.StartsWith("Para_")).Select(x => x.Name.Substring(5)).ToArray();

        /// <summary>Its description file: the main module's function is RCDevice, the one the module settings offer
        /// networks for (089 ModuleRemoteNetwork), the Ethernet port of the controller, and the axis parameters with
        /// the PLC areas that list them, which its axis service reads (052 AxisDescriptionLoaderPlc).</summary>
        internal static string Ddf()
        {
            string numbers = "1-" + AxisParameters.Length;
            string areas = string.Concat(new[] { "AllParameters", "ParameterSetting", "CommunicationData", "RestoreToDefaultParameters", "CanExportParameters" }
                .Select((name, i) => $@"<Item-{i + 1} Name=""AxisGraphic_{name}"" ReadFunc="""" WriteFunc="""" AreaCode="""" ParamNo=""{numbers}"" />"));
            string parameters = string.Concat(AxisParameters.Select((name, i) =>
                $@"<Param-{i + 1} Name=""{name}"" Type=""u32"" Size=""4"" Field=""3"" Max=""0x000F4240"" Min=""0x00"" Default=""0x00"" Address="""" FieldAttr=""0"" CmdAttr=""0"" />"));
            return $@"<DDF>
  <File><Content><BuilderDescr DDFContentVer=""1"" /></Content></File>
  <Product><OrigVersion FWVer=""1.00"">
    <ProdIdent VendorCode=""0x01"" ProdCate=""Controller"" ProdClass=""PLC"" ProdSeries=""DVP"" ProdSubseries=""DVP-ES3"" ProdType=""DVP-ES3"" ProdCode=""{Code}"" CheckUnit=""0"" ProdaliasLen=""0"" />
    <ProdDescr ProdFuncName=""RCDevice"" ProdDescrName=""DVP-ES3 controller"" ProdBriefName=""DVP-ES3"" ProdDescrName_CHS="""" ProdDescrName_CHT="""" SlotNumber=""1"" />
    <ProdAppear ProdWidth=""1"" CurrentConsumption=""0"" /><DataExch MaxParamToD=""0"" />
  </OrigVersion></Product>
  <Parameter><OrigVersion FWVer=""1.00""><Group /><Param Endian=""0"">{parameters}</Param></OrigVersion></Parameter>
  <Communication><OrigVersion FWVer=""1.00"">
    <Port DefPCCommPortId=""1""><Port-1 Id=""1"" Name=""Ethernet"" DefItemNum=""1"" IsFwdEnb=""0"" IsPortScanEnb=""0"">
      <Item-1 InterfaceType=""Ethernet"" ProtocolType=""Modbus"" DefIPMode=""Static"" DefIPNum=""127.0.0.1"" DefSubMask=""255.0.0.0"" DefGateway=""127.0.0.1"" DefPortNum=""502"" DefStationNum=""1"" /></Port-1></Port>
    <Baudrate><Baud-1 bps=""9600"" /></Baudrate><Format><Format-1 Type=""7,E,1"" /></Format><ProtocolMode><Mode-1 Mode=""ASCII"" /></ProtocolMode></OrigVersion></Communication>
  <Register><OrigVersion FWVer=""1.00"" /></Register>
  <Exception><OrigVersion FWVer=""1.00""><Error><Item-1 Code=""0x0001"" DescrName=""Error"" /></Error></OrigVersion></Exception>
  <UserDefine><PLC><OrigVersion FWVer=""1.00""><MachineCode /><Mode /><ParamRW>{areas}</ParamRW></OrigVersion></PLC></UserDefine>
</DDF>";
        }

        public static DVP_ES3 NewController()
        {
            // The installed program's default address comments of the model, empty (DVP.InitialPlcAddressFunction
            // reads them under the working folder; they are not in the tree).
            string comments = Path.Combine(Directory.GetCurrentDirectory(), "Programming", "Resource", "DVP_Series", "ES3");
            Directory.CreateDirectory(comments);
            foreach (string language in new[] { "ENG", "CHT", "CHS" })
            {
                File.WriteAllText(Path.Combine(comments, "ES3_CMT_" + language + ".xml"), "<AddressComments />");
            }
            Install(ProductClassCode.Plc, Code, Ddf());
            return Assert.IsType<DVP_ES3>(Plc.Tests.AsPlc.NewDevice(Code, "1.00"));
        }

        /// <summary>A description file in the device data folder of its class, as the parser reads one: the "0.6" header
        /// line, then the Base64 of the XML with the count of its 'I', 'a' and 'n' characters written into it at the index of that count.</summary>
        public static void Install(ProductClassCode productClass, string code, string ddf)
        {
            string folder = Path.Combine(DdfManager.GetDdfFolder(), ((byte)productClass).ToString("D4"));
            Directory.CreateDirectory(folder);
            string text = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(ddf));
            int count = text.Count(c => c == 'I' || c == 'a' || c == 'n');
            File.WriteAllText(Path.Combine(folder, DdfManager.GetDdfName(productClass, code) + ".ddf"), "0.6\n" + text.Insert(count, count.ToString()));
            DdfManager.RefreshDeviceDbAndXml(DdfManager.GetDeviceXmlPath(), "1.0");
        }

        /// <summary>The device's communication set to the manager's Ethernet driver to the stand-in on the port,
        /// applied and connected, as its communication setting window does.</summary>
        public static DeviceCommunicationBase Connect(IDevice device, CommgrHost host, int port)
        {
            string address = "127.0.0.1:" + port;
            host.AddDriver(new CommgrDriver { DriverName = "Ethernet1", DriverId = 3, DriverType = CommgrDriverType.Ethernet, TimeOutInterval = 400, RetryCount = 1 }, address);
            var communication = (DeviceCommunicationBase)device.Communication;
            communication.Setup.ConnectorInterface = ConnectorInterfaceType.COMMGR;
            var setup = communication.Setup.CommgrSetup;
            var data = setup.SetupData;
            data.DriverName = "Ethernet1";
            data.StationNumber = 1;
            data.CompleteIP = address;
            setup.SetupData = data;
            Assert.True(setup.Apply());
            Assert.True(communication.Connect());
            return communication;
        }
    }
}
