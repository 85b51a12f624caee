using System.IO;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using Xunit;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// The hardware configuration of a rack controller: its module setting manager with the main
    /// rack, the modules added on the rack's add-module slot, and the checking rules that the rack
    /// asks before it takes a module.
    /// </summary>
    public class AsHardwareConfigurationTests
    {
        private const string Version = "1.00";
        private static bool installed;

        /// <summary>Product code, product type, function: the module setting model takes its network list from a
        /// main device of the RCDevice function.</summary>
        private static readonly (string Code, string Type, string Func)[] Devices =
        {
            ("0x0B01", "AS-T332", "RCDevice"),
            ("0x0B02", "AS-T16AP", "DIO"),
            ("0x0B03", "AS-TNET", "NIO"),
        };

        /// <summary>The string tables are not in the tree: every text is looked up and none is found.</summary>
        private class NoTexts : PelreLin.DranoVel.UIFramework.Globalization.ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        /// <summary>The program's error list; only bringing its panel forward, which needs a running WPF
        /// application, is left out.</summary>
        private class ErrorList : ErrorListManager, IErrorListManager
        {
            public new void AddItem(ErrorListType compilerType, ErrorListItemType itemType, string description, string program, string position, string errorCode, int? line = null, int? column = null, int? row = null, System.Action onClick = null)
            {
                AddItem(new ErrorListItem(compilerType: compilerType, itemType: itemType, description: description, program: program, position: position, errorCode: errorCode, line: line, column: column, row: row, onClick: onClick));
            }
        }

        public AsHardwareConfigurationTests()
        {
            Install();
            if (!System.UriParser.IsKnownScheme("pack"))
            {
                System.UriParser.Register(new System.GenericUriParser(System.GenericUriParserOptions.GenericAuthority), "pack", -1);
            }
            var languageManager = new LanguageManager();
            languageManager.AddResource(new NoTexts());
            languageManager.ChangeLanguage("en-US", false);
            UIFrameworkManager.LanguageManager = languageManager;
            UIFrameworkManager.ErrorListManager = new ErrorList();
        }

        private static void Install()
        {
            if (installed)
            {
                return;
            }
            string folder = Path.Combine(DdfManager.GetDdfFolder(), "0001");
            Directory.CreateDirectory(folder);
            foreach (var d in Devices)
            {
                File.WriteAllText(Path.Combine(folder, DdfManager.GetDdfName(ProductClassCode.Plc, d.Code) + ".xml"), $@"<DDF>
  <File><Content><BuilderDescr DDFContentVer=""1"" /></Content></File>
  <Product><OrigVersion FWVer=""{Version}"">
    <ProdIdent VendorCode=""0x01"" ProdCate=""Controller"" ProdClass=""PLC"" ProdSeries=""AS300"" ProdType=""{d.Type}"" ProdCode=""{d.Code}"" />
    <ProdDescr ProdFuncName=""{d.Func}"" ProdDescrName=""{d.Type} module"" ProdDescrName_CHS="""" ProdDescrName_CHT="""" SlotNumber=""1"" />
    <ProdAppear ProdWidth=""1"" CurrentConsumption=""0"" />
  </OrigVersion></Product>
  <Parameter><OrigVersion FWVer=""{Version}""><Group /></OrigVersion></Parameter>
  <Communication><OrigVersion FWVer=""{Version}""><Port /></OrigVersion></Communication>
  <Register><OrigVersion FWVer=""{Version}"" /></Register>
  <Exception><OrigVersion FWVer=""{Version}"" /></Exception>
</DDF>");
            }
            DdfManager.RefreshDeviceDbAndXml(DdfManager.GetDeviceXmlPath(), "1.0");
            installed = true;
        }

        private static ModuleSettingManager NewConfiguration()
        {
            var hwInfo = new CommonHWinfo
            {
                Ddf = AddModuleManager.CreateModuleByPartNumber("AS-T332").DDF,
                mainDevicePartNumber = "AS-T332",
                mainDeviceProjectTreeNodeDisplayName = "PLC0",
                mainDeviceProjectTreeNodeID = "1",
            };
            return new ModuleSettingManager(hwInfo);
        }

        [Fact]
        public void ControllerRackAndModules_TheRulesRefuseAFifthNetworkModule()
        {
            ModuleSettingManager setting = NewConfiguration();
            VirtualRack rack = setting.VirtualRackList.MainRack;
            Assert.Equal(HWProductFunction.RCDevice, rack.MainDeviceModule.ModuleType);

            rack.AddModuleOnAddModuleIcon(AddModuleManager.CreateModuleByPartNumber("AS-T16AP"));
            for (int i = 0; i < 4; i++)
            {
                rack.AddModuleOnAddModuleIcon(AddModuleManager.CreateModuleByPartNumber("AS-TNET"));
            }
            IControllerModuleBase fifth = AddModuleManager.CreateModuleByPartNumber("AS-TNET");
            Assert.False(rack.IsAllowToAddModule(fifth, rack.ModuleLists.Count - 1, true, true, null));

            Assert.Equal(new[] { "AS-T332", "AS-T16AP", "AS-TNET", "AS-TNET", "AS-TNET", "AS-TNET" },
                rack.ModuleLists.Where(m => !m.IsDummyModule).Select(m => m.ModuleName));
            // The refusal is reported in the compiler's error list, naming the module and the limit.
            IErrorListManager errors = UIFrameworkManager.ErrorListManager;
            errors.SelectTypeData = errors.TypeSources.First(t => t.Value == ErrorListType.Compiler);
            IErrorListItem refusal = Assert.Single(errors.Items);
            Assert.Equal(ErrorListItemType.Warning, refusal.ItemType);
            Assert.Contains("AS-TNET", refusal.Description);
            Assert.EndsWith(" 4.", refusal.Description);
        }
   

        [Fact]
        public void SavedConfigurationLoadsBackWithTheModuleSettings()
        {
            ModuleSettingManager setting = NewConfiguration();
            VirtualRack rack = setting.VirtualRackList.MainRack;
            IControllerModuleBase digital = AddModuleManager.CreateModuleByPartNumber("AS-T16AP");
            rack.AddModuleOnAddModuleIcon(digital);
            rack.AddModuleOnAddModuleIcon(AddModuleManager.CreateModuleByPartNumber("AS-TNET"));
            digital.Comment = "conveyor inputs";
            var file = new XElement("HWConfig");
            setting.ModuleConfigInfo.AppendXml(file, ConfigFormat.CFG_TYPE.SAVE);

            ModuleSettingManager loaded = NewConfiguration();
            loaded.LoadConfigFromFile(XElement.Parse(file.ToString()));

            // The file keeps each module of the main rack by part number, with its settings.
            Assert.Equal(new[] { "AS-T332", "AS-T16AP", "AS-TNET" }, file.Descendants("Module").Where(m => (string)m.Attribute("IsDummy") == "false").Select(m => (string)m.Attribute("PartNumber")));
            VirtualRack loadedRack = loaded.VirtualRackList.MainRack;
            Assert.Equal(new[] { "AS-T16AP", "AS-TNET" }, loadedRack.ModuleLists.Where(m => !m.IsDummyModule && m.ModuleType != HWProductFunction.RCDevice).Select(m => m.ModuleName));
            IControllerModuleBase loadedDigital = loadedRack.ModuleLists.First(m => m.ModuleName == "AS-T16AP");
            Assert.Equal(digital.ID.ToString(), loadedDigital.ID.ToString());
            Assert.Equal("conveyor inputs", loadedDigital.Comment);
        }
    }
}
