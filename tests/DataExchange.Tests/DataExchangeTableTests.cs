using System.Collections.Generic;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.DataExchangeTable;
using PelreLin.DranoVel.Configuration.DataExchangeTable.CANopen;
using PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.Product.DescriptionFile;
using Xunit;

namespace DataExchange.Tests
{
    /// <summary>
    /// The data exchange tables as their views join them (WPF views themselves don't load under Mono):
    /// the Modbus view's InitialDataExchangeTable steps, then the grid's commands.
    /// </summary>
    public class DataExchangeTableTests
    {
        private class NoTexts : PelreLin.DranoVel.UIFramework.Globalization.ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        public DataExchangeTableTests()
        {
            var languageManager = new PelreLin.DIAStudio.UIFramework.Globalization.LanguageManager();
            languageManager.AddResource(new NoTexts());
            languageManager.ChangeLanguage("en-US", false);
            UIFrameworkManager.LanguageManager = languageManager;
            UIFrameworkManager.ErrorListManager = new ErrorListManager();
            UIFrameworkManager.CommandManager = new CommandList();
            InstallMaster();
        }

        /// <summary>The user: every message box is answered with OK (a Yes/No question takes anything but No as Yes).</summary>
        private class User : System.Runtime.Remoting.Proxies.RealProxy
        {
            public User() : base(typeof(PelreLin.DranoVel.UIFramework.Modules.MessageBox.IMessageBoxService)) { }
            public override System.Runtime.Remoting.Messaging.IMessage Invoke(System.Runtime.Remoting.Messaging.IMessage msg)
            {
                var call = (System.Runtime.Remoting.Messaging.IMethodCallMessage)msg;
                return new System.Runtime.Remoting.Messaging.ReturnMessage(System.Windows.MessageBoxResult.OK, null, 0, call.LogicalCallContext, call);
            }
        }

        private static bool installed;

        /// <summary>
        /// The description file of the AS controller that is the master, installed as the program's
        /// description manager keeps them ("0.6" header, then the Base64 XML with its 'I'/'a'/'n'
        /// count written in at that index); its D registers can be exchanged.
        /// </summary>
        private static void InstallMaster()
        {
            if (installed)
                return;
            const string ddf = @"<DDF>
  <File><Content><BuilderDescr DDFContentVer=""1"" /></Content></File>
  <Product><OrigVersion FWVer=""1.00"">
    <ProdIdent VendorCode=""0x01"" ProdCate=""Controller"" ProdClass=""PLC"" ProdSeries=""AS300"" ProdType=""AS332T-A"" ProdCode=""0x0C01"" />
    <ProdDescr ProdFuncName=""CPU"" ProdDescrName=""AS332T-A module"" ProdDescrName_CHS="""" ProdDescrName_CHT="""" SlotNumber=""1"" />
    <ProdAppear ProdWidth=""1"" CurrentConsumption=""0"" />
  </OrigVersion></Product>
  <Parameter><OrigVersion FWVer=""1.00"">
    <Group><Grp-0 Name=""System"" GroupAttr=""0000"" ParamNo=""100"" /></Group>
    <Param><Param-100 Name=""Scan time watchdog"" Field=""3"" UnitName=""ms"" Address=""0x0064"" Min=""10"" Max=""1000"" Default=""200"" /></Param>
  </OrigVersion></Parameter>
  <Communication><OrigVersion FWVer=""1.00"">
    <Port DefPCCommPortId=""1""><Port-1 Id=""1"" Name=""Ethernet"" DefItemNum=""1"" IsFwdEnb=""0"" IsPortScanEnb=""0"">
      <Item-1 InterfaceType=""Ethernet"" ProtocolType=""Modbus"" DefIPMode=""Static"" DefIPNum=""127.0.0.1"" DefSubMask=""255.0.0.0"" DefGateway=""127.0.0.1"" DefPortNum=""502"" DefStationNum=""1"" /></Port-1></Port>
    <Baudrate><Baud-1 bps=""9600"" /></Baudrate><Format><Format-1 Type=""7,E,1"" /></Format><ProtocolMode><Mode-1 Mode=""ASCII"" /></ProtocolMode></OrigVersion></Communication>
  <Exception><OrigVersion FWVer=""1.00"" /></Exception>
  <Register><OrigVersion FWVer=""1.00""><DeviceTable>
    <Device-1 Name=""D"" ObjType=""1"" Visible=""1"" NumSys=""10"" DataExchReadLocViStus=""1"" DataExchWriteLocViStus=""1"">
      <Address-1 UserRange=""0"" HexAddr=""0x1000"" AddrLen=""30000"" DecAddr1=""400001"" DecAddr2=""430000"" /></Device-1>
  </DeviceTable></OrigVersion></Register>
</DDF>";
            string text = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(ddf));
            int count = System.Linq.Enumerable.Count(text, c => c == 'I' || c == 'a' || c == 'n');
            string folder = System.IO.Path.Combine(DdfManager.GetDdfFolder(), "0001");
            System.IO.Directory.CreateDirectory(folder);
            System.IO.File.WriteAllText(System.IO.Path.Combine(folder, DdfManager.GetDdfName(ProductClassCode.Plc, "0x0C01") + ".ddf"), "0.6\n" + text.Insert(count, count.ToString()));
            DdfManager.RefreshDeviceDbAndXml(DdfManager.GetDeviceXmlPath(), "1.0");
            installed = true;
        }

        private static NetworkNodeInfo Master(FieldbusType fieldbusType)
        {
            NetworkNodeInfo master = Node("1", "PLC", true, fieldbusType, "127.0.0.1", "1");
            master.ProductType = "AS332T-A";
            master.DeviceDescription = PelreLin.DranoVel.Product.DDF.DeviceDescription.CreateDDFByFullProductCode("01", "0x0C01", "1.00");
            Assert.NotNull(master.DeviceDescription);
            Assert.NotNull(master.DeviceDescription.Product);
            return master;
        }

        // The shell's command list: the tables' context menus take their entries from it.
        private class CommandList : PelreLin.DranoVel.UIFramework.Commands.ICommandManager
        {
            public IEnumerable<PelreLin.DranoVel.UIFramework.Commands.CommandViewModel> Commands => new PelreLin.DranoVel.UIFramework.Commands.CommandViewModel[0];
            public PelreLin.DranoVel.UIFramework.Commands.CommandViewModel GetCommand(System.Type commandType) => new PelreLin.DranoVel.UIFramework.Commands.CommandViewModel();
            public void Save(string fullPath) { }
            public void AppendXml(System.Xml.Linq.XElement source) { }
            public void Open(string fullPath) { }
            public void LoadXml(System.Xml.Linq.XElement xmlCommands) { }
        }

        private static NetworkNodeInfo Node(string id, string name, bool isMaster, FieldbusType fieldbusType, string ip, string station = null)
        {
            var node = new NetworkNodeInfo { DeviceId = id, DeviceName = name, ProductType = name, IsMaster = isMaster };
            var ports = new NetworkInfoCollection();
            ports.Add(new NetworkInfo { FieldbusType = fieldbusType, IPAddress = ip, StationInfo = station, IsMaster = isMaster });
            node.NetworkInfoCollectionDict[1] = ports;
            return node;
        }

        private static ModbusTableViewModel ModbusTable(FieldbusType fieldbusType)
        {
            var network = new DataExNetworkInfo { FieldbusType = fieldbusType, MasterPortId = 1 };
            var nodes = new List<NetworkNodeInfo> { Master(fieldbusType), Node("2", "Drive", false, fieldbusType, "127.0.0.2", "5") };
            var table = new ModbusTableViewModel();
            var factory = new ModbusTableViewFactory(network, "");
            factory.CreateFields();
            table.ModbusTableViewFactory = factory;
            table.IModbusTableManager = factory.CreateDataExchangeTable();
            table.ConnectedDevModels = nodes;
            table.AddExecute(nodes);
            return table;
        }

        [Fact]
        public void AddModbusRow()
        {
            var table = ModbusTable(FieldbusType.ModbusTcp);
            table.AddCommand.Execute(null);
            Assert.Equal(1, table.GetQuantityOfDataExchangeTable());
            var row = Assert.IsType<ModbusTcpData>(table.SelectRow);
            Assert.Equal("2", row.SelectedSlaveDeviceName.DeviceID);
            Assert.Equal("127.0.0.2", row.IPAddress);
        }
    
        /// <summary>A master register past the master's D range is refused, as the grid's cell check asks the row.</summary>
        [Fact]
        public void ModbusMasterAddressOutOfRange()
        {
            var table = ModbusTable(FieldbusType.ModbusTcp);
            table.AddCommand.Execute(null);
            var row = (ModbusTcpData)table.SelectRow;
            string register = "D100", error = null;
            Assert.True(row.CheckMasterTextFormat(row.RegisterTables.ReadLocalRegTableList, RWAttribute.Read, ref register, ref error));
            register = "D40000";
            Assert.False(row.CheckMasterTextFormat(row.RegisterTables.ReadLocalRegTableList, RWAttribute.Read, ref register, ref error));
            Assert.False(string.IsNullOrEmpty(error));
        }

        /// <summary>An AH slave's remote D register past D65535, or a bit number past any int, is refused as the grid's cell check asks the row.</summary>
        [Fact]
        public void ModbusAhSlaveAddressOutOfRange()
        {
            var table = ModbusTable(FieldbusType.ModbusTcp);
            table.AddCommand.Execute(null);
            var row = (ModbusTcpData)table.SelectRow;
            var ah = new PelreLin.DIAStudio.Configuration.DataExchangeTable.Modbus.AHSeries();
            ah.SetSlaveDeviceModbusAddress();
            row.SelectedReadDataType = "WORD";
            string register = "D65535", error = null;
            Assert.True(row.CheckSlaveTextFormat(ah.ReadRemoteRegTableList, RWAttribute.Read, ref register, ref error));
            register = "D65536";
            Assert.False(row.CheckSlaveTextFormat(ah.ReadRemoteRegTableList, RWAttribute.Read, ref register, ref error));
            row.SelectedReadDataType = "BIT";
            register = "X1.99999999999";
            Assert.False(row.CheckSlaveTextFormat(ah.ReadRemoteRegTableList, RWAttribute.Read, ref register, ref error));
        }

        /// <summary>The CANopen table takes a row for a slave of the master's CANopen network, as its view initialises it.</summary>
        [Fact]
        public void AddCANopenRow()
        {
            var canopen = new CANopenNetwork();
            canopen.AddMaster("1", 1, "PLC");
            var slave = new CANopenSlave { DeviceId = "2", NodeId = 5, Name = "Drive", EnableDataExchangement = true };
            Assert.True(canopen.AddSlave(ref slave));
            var network = new DataExNetworkInfo { FieldbusType = FieldbusType.CANopen, MasterPortId = 1, CANopenNetworkInfos = canopen };
            var nodes = new List<NetworkNodeInfo> { Master(FieldbusType.CANopen), Node("2", "Drive", false, FieldbusType.CANopen, null, "5") };
            var table = new CANopenTableViewModel();
            table.CreateDataExchangeTable(network);
            table.ConnectedDevModels = nodes;
            table.AddExecute(nodes);
            var row = Assert.Single(table.DataList);
            Assert.Equal(5u, row.StationAddress);
            Assert.Equal("2", row.SelectedSlaveDeviceName.DeviceID);
        }

        /// <summary>
        /// With tags on, a new register layout rebuilds the master's CANopen tags; renaming the tag of
        /// a PDO's high byte afterwards renames its variable.
        /// </summary>
        [Fact]
        public void CANopenHighByteTagRenamedAfterLayoutChange()
        {
            var canopen = new CANopenNetwork();
            canopen.AddMaster("1", 1, "PLC");
            var slave = new CANopenSlave { DeviceId = "2", NodeId = 5, Name = "Drive", EnableDataExchangement = true };
            var pdo = new PDO { Enable = true, Index = 0x1800 };
            pdo.PdoMappings.Add(new PdoMapping("Status", 0x6041, 1, 8));
            pdo.PdoMappings.Add(new PdoMapping("Mode", 0x6061, 0, 8));
            slave.TxPdos.Add(pdo);
            Assert.True(canopen.AddSlave(ref slave));
            var tags = new GlobalVarManager();
            tags.InitialGlobalVariableWorkSheet("CANopen", GlobalVarSheetType.CanOpen);
            var network = new DataExNetworkInfo { FieldbusType = FieldbusType.CANopen, MasterPortId = 1, CANopenNetworkInfos = canopen };
            var nodes = new List<NetworkNodeInfo> { Master(FieldbusType.CANopen), Node("2", "Drive", false, FieldbusType.CANopen, null, "5") };
            var table = new CANopenTableViewModel { GlobalVarManagerDic = new CustomDictionary<string, GlobalVarManager> { { "1", tags } } };
            table.CreateDataExchangeTable(network);
            table.ConnectedDevModels = nodes;
            table.AddExecute(nodes);
            var row = Assert.Single(table.DataList);
            row.SetPdoMappingTable("D", 100, 0, RWAttribute.Read);
            row.SetPdoMappingTable("D", 300, 0, RWAttribute.Write);
            row.IsTagEnable = true;
            row.SetPdoMappingTable("D", 200, 0, RWAttribute.Read);
            row.TxPdoDataListForTag[1].TagName = "DriveMode";
            Assert.True(tags.TryGetVariableByName("DriveMode", out PelreLin.DranoVel.Tag.Variable variable));
            Assert.Equal("D200", variable.Address);
            Assert.Equal("DriveMode", row.TxPdoDataList[1].TagName);
        }
    
        /// <summary>
        /// The EtherNet/IP scanner table: a slave with an EDS becomes a connection template, and the
        /// table's Add command makes the first connection from it (as EIPTableView initialises the table).
        /// </summary>
        [Fact]
        public void AddEipConnection()
        {
            string folder = EdsManager.GetEIPFolder();
            System.IO.Directory.CreateDirectory(folder);
            System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "TestAdapter.eds"), string.Join("\r\n",
                "[File]", "DescText = \"Test adapter\";", "[Device]", "VendCode = 1;", "ProdType = 12;", "ProdCode = 1;", "MajRev = 1;", "MinRev = 1;", "ProdName = \"Test adapter\";",
                "[Connection Manager]", "Connection1 =", "0x04010002,0x44640405,,2,,,,2,,,\"Exclusive Owner\",\"\",\"20 04 24 80 2C 64 2C 65\";", ""));
            var network = new DataExNetworkInfo { FieldbusType = FieldbusType.EtherNetIP, MasterPortId = 1 };
            NetworkNodeInfo adapter = Node("2", "Adapter", false, FieldbusType.EtherNetIP, "127.0.0.2");
            adapter.EDSNetworkNodeInfo = new EDSNetworkNodeInfo { EdsName = "TestAdapter" };
            var nodes = new List<NetworkNodeInfo> { Master(FieldbusType.EtherNetIP), adapter };
            var table = new PelreLin.DranoVel.Configuration.DataExchangeTable.EIP.EIPTableViewModel();
            typeof(PelreLin.DranoVel.Configuration.DataExchangeTable.EIP.EIPTableViewModel).GetMethod("CreateDataExchangeTable", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(table, new object[] { network });
            table.ConnectedDevModels = nodes;
            table.AddExecute(nodes);
            table.AddCommand.Execute(null);
            var row = Assert.Single(table.DataList);
            Assert.Equal("127.0.0.2", row.IPAddress);
            Assert.Equal("2", row.SelectedSlaveDeviceName.DeviceID);
        }

        /// <summary>
        /// A tag of another device of the project, which has tags but no connection template on this
        /// network, dropped on a connection and confirmed, leaves the connection as it was.
        /// </summary>
        [Fact]
        public void EipTagOfDeviceWithoutTemplateLeavesConnection()
        {
            PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.InitialMessageBoxService((PelreLin.DranoVel.UIFramework.Modules.MessageBox.IMessageBoxService)new User().GetTransparentProxy());
            string folder = EdsManager.GetEIPFolder();
            System.IO.Directory.CreateDirectory(folder);
            System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "TestAdapter.eds"), string.Join("\r\n",
                "[File]", "DescText = \"Test adapter\";", "[Device]", "VendCode = 1;", "ProdType = 12;", "ProdCode = 1;", "MajRev = 1;", "MinRev = 1;", "ProdName = \"Test adapter\";",
                "[Connection Manager]", "Connection1 =", "0x04010002,0x44640405,,2,,,,2,,,\"Exclusive Owner\",\"\",\"20 04 24 80 2C 64 2C 65\";", ""));
            var network = new DataExNetworkInfo { FieldbusType = FieldbusType.EtherNetIP, MasterPortId = 1 };
            NetworkNodeInfo adapter = Node("2", "Adapter", false, FieldbusType.EtherNetIP, "127.0.0.2");
            adapter.EDSNetworkNodeInfo = new EDSNetworkNodeInfo { EdsName = "TestAdapter" };
            var nodes = new List<NetworkNodeInfo> { Master(FieldbusType.EtherNetIP), adapter };
            var otherTags = new GlobalVarManager();
            otherTags.InitialGlobalVariableWorkSheet("Global", GlobalVarSheetType.Default);
            var other = new PelreLin.DranoVel.Tag.Variable("Other", new PelreLin.DranoVel.Tag.Type.ElementaryType(PelreLin.DranoVel.Tag.Type.ElementaryDataType.WORD), PelreLin.DranoVel.Tag.VarScope.VAR_GLOBAL);
            otherTags.GlobalVarWorkSheetList[0].AddVariable(other);
            var table = new PelreLin.DranoVel.Configuration.DataExchangeTable.EIP.EIPTableViewModel();
            table.GlobalVarManagerDic = new CustomDictionary<string, GlobalVarManager> { { "1", new GlobalVarManager() }, { "3", otherTags } };
            typeof(PelreLin.DranoVel.Configuration.DataExchangeTable.EIP.EIPTableViewModel).GetMethod("CreateDataExchangeTable", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(table, new object[] { network });
            table.ConnectedDevModels = nodes;
            table.AddExecute(nodes);
            table.AddCommand.Execute(null);
            var row = Assert.Single(table.DataList);
            table.ChangeToCurrentTag(other, 0);
            Assert.Same(row, Assert.Single(table.DataList));
            Assert.Equal("2", row.SelectedSlaveDeviceName.DeviceID);
        }
    }
}
