using System;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows;
using PelreLin.DranoVel.PLC;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;

namespace Plc.Tests
{
    /// <summary>
    /// An AS controller of the main application: its description file installed into the device data
    /// folder. The project creates it with DeviceCommonFunctionManager.CreateDeviceByDDF (class AS).
    /// </summary>
    internal static class AsPlc
    {
        public const string Version = "1.00";
        private static bool installed;

        /// <summary>Product code, product type, function.</summary>
        private static readonly (string Code, string Type, string Func)[] Devices =
        {
            ("0x0C01", "AS332T-A", "RCDevice"),
            ("0x0C02", "AS16AP11T-A", "DIO"),
            ("0x0C03", "AS-FEN02", "NIO"),
            ("0x0C05", "AS324MT-A", "MainCPU"), // the CPU module from which the module-setting download counts the slots
        };

        private class NoTexts : PelreLin.DranoVel.UIFramework.Globalization.ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        /// <summary>The user, who answers every message box with OK.</summary>
        private class User : RealProxy
        {
            public static readonly User Instance = new User();
            private User() : base(typeof(IMessageBoxService)) { }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                return new ReturnMessage(MessageBoxResult.OK, null, 0, call.LogicalCallContext, call);
            }
        }

        private static System.ComponentModel.Composition.Hosting.CompositionContainer container;
        private static readonly Caliburn.Micro.IEventAggregator events = new Caliburn.Micro.EventAggregator();

        /// <summary>The application's container, as its bootstrapper composes it: the parts ([Export]) of
        /// the program's assemblies and the event aggregator (AppBootstrapper's batch); a contract nothing exports gives null.</summary>
        private static object Export(Type type, string key)
        {
            if (type == typeof(Caliburn.Micro.IEventAggregator))
            {
                return events;
            }
            if (type == typeof(PelreLin.DranoVel.UIFramework.Globalization.ILanguageManager))
            {
                return UIFrameworkManager.LanguageManager;
            }
            if (container == null)
            {
                var catalog = new System.ComponentModel.Composition.Hosting.AggregateCatalog();
                foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "PelreLin.*.dll"))
                {
                    Type[] types;
                    try { types = System.Reflection.Assembly.LoadFrom(file).GetTypes(); }
                    catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    // Parts are taken one class at a time: a window class whose WPF members Mono cannot load is left out.
                    foreach (Type partType in types.Where(t => t.IsDefined(typeof(System.ComponentModel.Composition.ExportAttribute), false)))
                    {
                        try
                        {
                            var part = new System.ComponentModel.Composition.Hosting.TypeCatalog(partType);
                            _ = part.Parts.Count();
                            catalog.Catalogs.Add(part);
                        }
                        catch (TypeLoadException)
                        {
                        }
                    }
                }
                container = new System.ComponentModel.Composition.Hosting.CompositionContainer(catalog);
            }
            string contract = string.IsNullOrEmpty(key) ? System.ComponentModel.Composition.AttributedModelServices.GetContractName(type) : key;
            return container.GetExportedValues<object>(contract).FirstOrDefault();
        }

        /// <summary>The program's error list; only bringing its panel forward, which needs a running WPF
        /// application, is left out.</summary>
        public class ErrorList : PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListManager, PelreLin.DranoVel.UIFramework.Modules.ErrorList.IErrorListManager
        {
            public new void AddItem(PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListType compilerType, PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListItemType itemType, string description, string program, string position, string errorCode, int? line = null, int? column = null, int? row = null, Action onClick = null)
            {
                AddItem(new PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListItem(compilerType: compilerType, itemType: itemType, description: description, program: program, position: position, errorCode: errorCode, line: line, column: column, row: row, onClick: onClick));
            }
        }

        /// <summary>The program's commands, each made when a menu first asks for it.</summary>
        private class CommandList : PelreLin.DranoVel.UIFramework.Commands.ICommandManager
        {
            private readonly System.Collections.Generic.Dictionary<Type, PelreLin.DranoVel.UIFramework.Commands.CommandViewModel> commands = new System.Collections.Generic.Dictionary<Type, PelreLin.DranoVel.UIFramework.Commands.CommandViewModel>();
            public System.Collections.Generic.IEnumerable<PelreLin.DranoVel.UIFramework.Commands.CommandViewModel> Commands => commands.Values;
            public PelreLin.DranoVel.UIFramework.Commands.CommandViewModel GetCommand(Type commandType) =>
                commands.TryGetValue(commandType, out var command) ? command : commands[commandType] = (PelreLin.DranoVel.UIFramework.Commands.CommandViewModel)Activator.CreateInstance(commandType, true);
            public void Save(string fullPath) { }
            public void AppendXml(System.Xml.Linq.XElement source) { }
            public void Open(string fullPath) { }
            public void LoadXml(System.Xml.Linq.XElement xmlCommands) { }
        }

        internal static void Install()
        {
            if (installed)
            {
                return;
            }
            if (!UriParser.IsKnownScheme("pack"))
            {
                UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);
            }
            Caliburn.Micro.IoC.GetInstance = Export;
            var languageManager = new PelreLin.DIAStudio.UIFramework.Globalization.LanguageManager();
            languageManager.AddResource(new NoTexts());
            languageManager.ChangeLanguage("en-US", false);
            UIFrameworkManager.LanguageManager = languageManager;
            UIFrameworkManager.CommandManager = new CommandList();
            UIFrameworkManager.ErrorListManager = new ErrorList();
            MessageBoxService.InitialMessageBoxService((IMessageBoxService)User.Instance.GetTransparentProxy());

            // The installed program's resource folder of the model (its default comment files are not in the tree).
            string comments = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Programming", "Resource", "AS_Series", "AS332T");
            Directory.CreateDirectory(comments);
            foreach (string language in new[] { "ENG", "CHT", "CHS" })
            {
                File.WriteAllText(Path.Combine(comments, "AS332T_CMT_" + language + ".xml"), "<AddressComments />");
            }
            string folder = Path.Combine(DdfManager.GetDdfFolder(), "0001");
            Directory.CreateDirectory(folder);
            foreach (var d in Devices)
            {
                // As the parser reads a DDF file: the "0.6" header line, then the Base64 of the XML with
                // the count of its 'I', 'a' and 'n' characters written into it at the index of that count.
                string text = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Ddf(d.Code, d.Type, d.Func)));
                int count = System.Linq.Enumerable.Count(text, c => c == 'I' || c == 'a' || c == 'n');
                File.WriteAllText(Path.Combine(folder, DdfManager.GetDdfName(PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode.Plc, d.Code) + ".ddf"), "0.6\n" + text.Insert(count, count.ToString()));
            }
            DdfManager.RefreshDeviceDbAndXml(DdfManager.GetDeviceXmlPath(), "1.0");
            installed = true;
        }

        /// <summary>The digital module's I/O: one word of inputs (X) and one of outputs (Y), its first input named.</summary>
        private const string DigitalIO = @"
    <InstallLimit NodeType=""2"" SupportInReg=""X"" SupportOutReg=""Y"" />
    <ModuleIO DEReadLen=""1"" DEWriteLen=""1"" />
    <InDescr><Item-1 Name=""Start"" Length=""1"" /></InDescr>";

        private static string Ddf(string code, string type, string func)
        {
            return $@"<DDF>
  <File><Content><BuilderDescr DDFContentVer=""1"" /></Content></File>
  <Product><OrigVersion FWVer=""{Version}"">
    <ProdIdent VendorCode=""0x01"" ProdCate=""Controller"" ProdClass=""PLC"" ProdSeries=""AS300"" ProdType=""{type}"" ProdCode=""{code}"" />
    <ProdDescr ProdFuncName=""{func}"" ProdDescrName=""{type} module"" ProdDescrName_CHS="""" ProdDescrName_CHT="""" SlotNumber=""1"" />
    <ProdAppear ProdWidth=""1"" CurrentConsumption=""0"" />{(func == "DIO" ? DigitalIO : "")}
  </OrigVersion></Product>
  <Parameter><OrigVersion FWVer=""{Version}"">
    <Group><Grp-0 Name=""System"" GroupAttr=""0000"" ParamNo=""100|601"" /></Group>
    <Param><Param-100 Name=""Scan time watchdog"" Field=""3"" UnitName=""ms"" Address=""0x0064"" Min=""10"" Max=""1000"" Default=""200"" />
      <Param-601 Name=""Function card 2"" Field=""3"" UnitName="""" Address=""0x0259"" Min=""0"" Max=""255"" Default=""0"" /></Param>
  </OrigVersion></Parameter>
  <Communication><OrigVersion FWVer=""{Version}"">
    <Port DefPCCommPortId=""1""><Port-1 Id=""1"" Name=""Ethernet"" DefItemNum=""1"" IsFwdEnb=""0"" IsPortScanEnb=""0"">
      <Item-1 InterfaceType=""Ethernet"" ProtocolType=""Modbus"" DefIPMode=""Static"" DefIPNum=""127.0.0.1"" DefSubMask=""255.0.0.0"" DefGateway=""127.0.0.1"" DefPortNum=""502"" DefStationNum=""1"" /></Port-1></Port>
    <Baudrate><Baud-1 bps=""9600"" /></Baudrate><Format><Format-1 Type=""7,E,1"" /></Format><ProtocolMode><Mode-1 Mode=""ASCII"" /></ProtocolMode></OrigVersion></Communication>
  <Register><OrigVersion FWVer=""{Version}"" /></Register>
  <Exception><OrigVersion FWVer=""{Version}"" /></Exception>
</DDF>";
        }

        /// <summary>The AS controller's description file, for the tests that subclass the program's AS.</summary>
        public static PelreLin.DranoVel.Product.DDF.PlcDdf Ddf() => (PelreLin.DranoVel.Product.DDF.PlcDdf)PelreLin.DranoVel.Product.DDF.DeviceDescription.CreateDDFByFullProductCode("01", Devices[0].Code, Version);

        /// <summary>The AS controller as the project creates it from its description file (class AS).</summary>
        public static AS NewController()
        {
            return Xunit.Assert.IsType<AS>(NewDevice(Devices[0].Code, Version));
        }

        /// <summary>A device (a controller, class 0001, unless another class is given) as the project creates it from its
        /// description file in the device data folder (DeviceCommonFunctionManager.CreateDeviceByDDF), in the application's container.</summary>
        public static PelreLin.DranoVel.Product.Device.IDevice NewDevice(string code, string version, string productClass = "0001")
        {
            Install();
            // The application's container, which a test of another part may have replaced.
            Caliburn.Micro.IoC.GetInstance = Export;
            return PelreLin.DranoVel.DranoVel.Common.Device.DeviceCommonFunctionManager.CreateDeviceByDDF(productClass, code, version);
        }
    }
}
