using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Designer;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using Xunit;

namespace NetworkTopology.Tests
{
    /// <summary>
    /// The network configuration's topology below its WPF view: the nodes as 119's NWConfigViewFactory.CreateTopologyView
    /// makes them from the project's devices (ports from 081's NetworkInfoManager over each description file), handed to
    /// 093's topology view model as NetworkTopologyView's constructor hands them (InitViewModel).
    /// </summary>
    public class EipTopologyTests
    {
        private const string Version = "1.00";

        private class NoTexts : PelreLin.DranoVel.UIFramework.Globalization.ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        public EipTopologyTests()
        {
            var languageManager = new PelreLin.DIAStudio.UIFramework.Globalization.LanguageManager();
            languageManager.AddResource(new NoTexts());
            languageManager.ChangeLanguage("en-US", false);
            UIFrameworkManager.LanguageManager = languageManager;
            UIFrameworkManager.ErrorListManager = new ErrorListManager();
        }

        /// <summary>A controller (or EtherNet/IP adapter) description file with one Ethernet port at the given address, installed
        /// into the device data folder as the parser reads it (see Plc.Tests' AsPlc).</summary>
        private static DeviceDescription Install(string code, string type, string func, string ip)
        {
            string xml = $@"<DDF>
  <File><Content><BuilderDescr DDFContentVer=""1"" /></Content></File>
  <Product><OrigVersion FWVer=""{Version}"">
    <ProdIdent VendorCode=""0x01"" ProdCate=""Controller"" ProdClass=""PLC"" ProdSeries=""AS300"" ProdType=""{type}"" ProdCode=""{code}"" />
    <ProdDescr ProdFuncName=""{func}"" ProdDescrName=""{type}"" ProdDescrName_CHS="""" ProdDescrName_CHT="""" SlotNumber=""1"" />
    <ProdAppear ProdWidth=""1"" CurrentConsumption=""0"" />
  </OrigVersion></Product>
  <Parameter><OrigVersion FWVer=""{Version}"">
    <Group><Grp-0 Name=""System"" GroupAttr=""0000"" ParamNo=""100"" /></Group>
    <Param><Param-100 Name=""Scan time watchdog"" Field=""3"" UnitName=""ms"" Address=""0x0064"" Min=""10"" Max=""1000"" Default=""200"" /></Param>
  </OrigVersion></Parameter>
  <Communication><OrigVersion FWVer=""{Version}"">
    <Port DefPCCommPortId=""1""><Port-1 Id=""1"" Name=""Ethernet"" DefItemNum=""1"" IsFwdEnb=""0"" IsPortScanEnb=""0"">
      <Item-1 InterfaceType=""Ethernet"" ProtocolType=""Ethernet"" DefIPMode=""Static"" DefIPNum=""{ip}"" DefSubMask=""255.0.0.0"" DefGateway=""127.0.0.1"" DefPortNum=""44818"" DefStationNum=""1"" /></Port-1></Port>
    <Baudrate><Baud-1 bps=""9600"" /></Baudrate><Format><Format-1 Type=""7,E,1"" /></Format><ProtocolMode><Mode-1 Mode=""ASCII"" /></ProtocolMode></OrigVersion></Communication>
  <Register><OrigVersion FWVer=""{Version}"" /></Register>
  <Exception><OrigVersion FWVer=""{Version}"" /></Exception>
</DDF>";
            string folder = Path.Combine(DdfManager.GetDdfFolder(), "0001");
            Directory.CreateDirectory(folder);
            string text = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(xml));
            int count = text.Count(c => c == 'I' || c == 'a' || c == 'n');
            File.WriteAllText(Path.Combine(folder, DdfManager.GetDdfName(PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode.Plc, code) + ".ddf"), "0.6\n" + text.Insert(count, count.ToString()));
            DdfManager.RefreshDeviceDbAndXml(DdfManager.GetDeviceXmlPath(), "1.0");
            var ddf = (DeviceDescription)DeviceDescription.CreateDDFByFullProductCode("01", code, Version);
            Assert.NotNull(ddf);
            return ddf;
        }

        /// <summary>A node as NWConfigViewFactory.CreateTopologyView makes it for a project device.</summary>
        private static NetworkNodeInfo Node(string name, DeviceDescription ddf)
        {
            return new NetworkNodeInfo
            {
                DeviceId = Guid.NewGuid().ToString(),
                DeviceDescription = ddf,
                ProductClassCode = ddf.Product.ProdClassCode,
                ProductCode = ddf.Product.ProdCode,
                DeviceName = name,
                NetworkInfoCollectionDict = new NetworkInfoManager(ddf, null).NetworkInfoCollectionDict,
                CanMove = true,
            };
        }

        private static NetworkTopologyViewModel Topology(params NetworkNodeInfo[] nodes)
        {
            var data = new CommonNetworkData { IsUsedForDataExchange = false };
            foreach (var node in nodes)
            {
                data.NetworkNodes.Add(node);
            }
            var viewModel = new NetworkTopologyViewModel();
            viewModel.InitViewModel(data, false);
            // The free line the view draws when it opens (NetworkTreeNodeManager's call once the view is there).
            viewModel.FirstOpenAfterLoadedFile = true;
            viewModel.CheckAndCreateExtraDefaultLines(0);
            return viewModel;
        }

        // A controller and an EtherNet/IP adapter whose Ethernet port has the address asked for are put on one Ethernet line.
        [Fact]
        public void ControllerAndAdapterAtMatchingAddressAreConnected()
        {
            var controller = Node("PLC1", Install("0x0D01", "AS332T-A", "RCDevice", "127.0.0.1"));
            var adapter = Node("Adapter1", Install("0x0D02", "AS-FEN02", "NIO", "127.0.0.2"));
            var topology = Topology(controller, adapter);
            NetworkNodeInfo master = topology.NetworkDevices[0], slave = topology.NetworkDevices[1];

            Assert.False(topology.ConnectEIPLineForMasterAndSlave(master, slave, "127.0.0.9"));
            Assert.True(topology.ConnectEIPLineForMasterAndSlave(master, slave, "127.0.0.2"));

            var line = Assert.Single(topology.NetworkLines, l => l.FieldbusType == FieldbusType.Ethernet);
            Assert.Equal(new[] { master.DeviceId, slave.DeviceId }.OrderBy(id => id), line.DeviceIndexDictionary.Keys.OrderBy(id => id));
            Assert.Contains(slave.ConnectionStatus.Connections, c => c.ID == line.NetworkLineID && c.PortID == 1);
        }

        // The hardware configuration reports a CPU module leaving the rack: a CPU the node is not bound to leaves the
        // bound one in place.
        [Fact]
        public void RemovingAnotherCpuKeepsTheBoundCpu()
        {
            var controller = Node("PLC1", Install("0x0D01", "AS332T-A", "RCDevice", "127.0.0.1"));
            var topology = Topology(controller);
            var node = topology.NetworkDevices[0];
            if (!System.UriParser.IsKnownScheme("pack"))
            {
                // The modules' images are resources of the application (WPF registers the scheme).
                System.UriParser.Register(new System.GenericUriParser(System.GenericUriParserOptions.GenericAuthority), "pack", -1);
            }
            var bound = new PelreLin.DranoVel.Configuration.CommonModel.Hardware.ControllerModuleBase(DUMMY_MODULE_TYPE.ES_MASTER) { ModuleType = HWProductFunction.CPU };
            var other = new PelreLin.DranoVel.Configuration.CommonModel.Hardware.ControllerModuleBase(DUMMY_MODULE_TYPE.ES_MASTER) { ModuleType = HWProductFunction.CPU };

            topology.CheckAndUpdateMainRack(node.DeviceId, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, bound), bound, null);
            topology.CheckAndUpdateMainRack(node.DeviceId, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Remove, other), other, null);

            Assert.Same(bound, node.ControllerModule);
        }
    }
}
