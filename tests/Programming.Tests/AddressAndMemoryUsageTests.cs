using System.Collections.Generic;
using System.Linq;
using BriroNex;
using PelreLin.DranoVel.IspProgramming.Address;
using PelreLin.DranoVel.IspProgramming.Checker.Usage;
using PelreLin.DranoVel.IspProgramming.Project;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Option;
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// Issue 11 job 4: the address usage of a project (132's AddressUsageManager filled by the ISP
    /// scan manager of 106 over 136's scans) and the memory usage of the compiled project (137's
    /// CompilationResult raising CompileSucess into IspProgResourceFunction, as IspCompilationFunction
    /// joins them). The native ISP compiler stands nowhere: its result is made by the test.
    /// </summary>
    public class AddressAndMemoryUsageTests
    {
        private class NoTexts : PelreLin.DranoVel.UIFramework.Globalization.ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => name;
        }

        public AddressAndMemoryUsageTests()
        {
            var languageManager = new PelreLin.DIAStudio.UIFramework.Globalization.LanguageManager();
            languageManager.AddResource(new NoTexts());
            PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager = languageManager;
        }

        [Fact]
        public void UsageScanMarksTheAddressesOfVariablesAndOfTheStBody()
        {
            var addresses = new IspAhAddressManager(new Areas());
            var project = new ProgrammingProject(new PouManager(), new DutManager(), new GlobalVarManager(), new TaskManager(), new FbInstanceManager(8), new InterfaceManager(), null, null);
            project.TagTypeSizer = new IspVarTypeSizer();
            project.AddressManager = addresses;
            var locals = new LocalVarWorkSheet();
            locals.AddVariable(new Variable("Count", new ElementaryType(ElementaryDataType.DINT), VarScope.VAR) { Address = "D20" });
            var body = new STWorkSheet { Text = "D10 := D11 + 1;" };
            project.PouManager.AddPou(new POU("Main", PouType.PROGRAM, new Body(body), new PouInterface(locals)));
            var varAddresses = new IspVarAddressManager(project, addresses, new IspVarTypeSizer());

            var usage = new AddressUsageManager(addresses);
            var scan = new VfdAddressUsageScanManager(usage, project, addresses, varAddresses, new TextWorkSheetAddressUsageMgr(project.PouManager, addresses, varAddresses));
            usage.ScanEventTrigger += scan.ScanUsingInfoEvent;
            usage.ScanAllUsageInfo();

            // A DINT at D20 takes two words.
            Assert.True(usage.ContainsAddressUsage("D20"));
            Assert.True(usage.ContainsAddressUsage("D21"));
            Assert.True(usage.ContainsAddressUsage("D10"));
            Assert.True(usage.ContainsAddressUsage("D11"));
            Assert.False(usage.ContainsAddressUsage("D22"));
        }

        [Fact]
        public void CompiledUsageFillsTheResourceRows()
        {
            var addresses = new IspAhAddressManager(new Areas());
            var project = new ProgrammingProject(new PouManager(), new DutManager(), new GlobalVarManager(), new TaskManager(), new FbInstanceManager(8), new InterfaceManager(), null, null);
            var device = new DeviceInfoObject { ProgramSize = 64000, HowManyByteOneStep = 4, SourceCodeSize = 1024 };
            var resources = new IspProgResourceFunction(device, addresses, project, false);
            var result = new CompilationResult(new ErrorCodeDefinitionManager());
            result.CompileSucess += resources.GetCompileResult;

            result.TransferErrorMessageList(new List<ErrorMessageWrapper>());
            result.TransferCompilationResult(new CompilationResultWrapper
            {
                executionCode = new byte[400],
                programPosition = new List<string>(),
                progAddressUsage = 30,
                progRetainedAddressUsage = 5,
                fbAddressUsage = 12,
            });

            var rows = resources.ProgResourceList.ToList();
            Assert.Equal((100L, 16000L), (rows[0].Used, rows[0].Total));
            Assert.Equal((30L, 900L), (rows[2].Used, rows[2].Total));
            Assert.Equal((5L, 100L), (rows[3].Used, rows[3].Total));
            Assert.Equal((12L, 500L), (rows[4].Used, rows[4].Total));
            Assert.All(rows, r => Assert.True(r.IsCompiled));
        }

        /// <summary>The controller's areas the tests use: D words, W program memory (part retained), U for FBs and SFC.</summary>
        private class Areas : IAddressOptionManager
        {
            public Areas()
            {
                Add("D", new Range { LowerBound = 0, UpperBound = 999 });
                Add("W", new Range { LowerBound = 0, UpperBound = 899 }, new Range { LowerBound = 900, UpperBound = 999, IsRetained = true });
                Add("U", new Range { LowerBound = 0, UpperBound = 499 });
            }

            private void Add(string location, params Range[] ranges)
            {
                var info = new AddressInfo { Location = location, RangeCollection = ranges.ToList(), UsageAvailable = true, UserAvailable = true, CanDot = false, SizeUnit = PelreLin.DIAStudio.Programming.Address.SizeUnit.W };
                AddressDictionary.Add(location, info);
                AddressInfoList.Add(info);
            }

            public bool IsIecAddress { get; set; }
            public bool? HasEIP_TAG_XYWEnable => false;
            public Dictionary<string, AddressInfo> AddressDictionary { get; } = new Dictionary<string, AddressInfo>();
            public List<AddressInfo> AddressInfoList { get; } = new List<AddressInfo>();
            public bool CanRegCmtImpExport => false;
            public void InitialAddressInfo() { }
            public void InitAddressInfoList() { }
        }
    }
}
