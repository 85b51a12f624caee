using System.Collections.Generic;
using System.Linq;
using BriroNex;
using PelreLin.DranoVel.IspProgramming.Address;
using PelreLin.DranoVel.IspProgramming.Checker.Usage;
using PelreLin.DranoVel.IspProgramming.Project;
using PelreLin.DranoVel.Plc.Devices.AS.Options;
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
    /// The address usage of a project (132's AddressUsageManager filled by the ISP
    /// scan manager of 106 over 136's scans) and the memory usage of the compiled project (137's
    /// CompilationResult raising CompileSucess into IspProgResourceFunction, as IspCompilationFunction
    /// joins them), over the AS controller's address options (123's AsAddressOptionManager, as its
    /// AddressOptionManager gives them). The native ISP compiler stands nowhere: its result is made by the test.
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
            var addresses = new IspAhAddressManager(new AsAddressOptionManager());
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
        public void AnUnknownMemberWithoutALocalSheetIsNotFound()
        {
            var addresses = new IspAhAddressManager(new AsAddressOptionManager());
            var project = new ProgrammingProject(new PouManager(), new DutManager(), new GlobalVarManager(), new TaskManager(), new FbInstanceManager(8), new InterfaceManager(), null, null);
            project.TagTypeSizer = new IspVarTypeSizer();
            project.AddressManager = addresses;
            var varAddresses = new IspVarAddressManager(project, addresses, new IspVarTypeSizer());

            // As the axis resources ask for a global name: no local sheet.
            Assert.False(varAddresses.TryGetVarAddressInLocalAndGlobalScope(null, "Axis1.Position", out _, out _));
        }

        [Fact]
        public void ABitPastTheSizeOfAVariableIsNotFound()
        {
            var addresses = new IspAhAddressManager(new AsAddressOptionManager());
            var project = new ProgrammingProject(new PouManager(), new DutManager(), new GlobalVarManager(), new TaskManager(), new FbInstanceManager(8), new InterfaceManager(), null, null);
            project.TagTypeSizer = new IspVarTypeSizer();
            project.AddressManager = addresses;
            var locals = new LocalVarWorkSheet();
            locals.AddVariable(new Variable("Count", new ElementaryType(ElementaryDataType.INT), VarScope.VAR) { Address = "D20" });
            project.PouManager.AddPou(new POU("Main", PouType.PROGRAM, new Body(new STWorkSheet()), new PouInterface(locals)));
            var varAddresses = new IspVarAddressManager(project, addresses, new IspVarTypeSizer());

            Assert.True(varAddresses.TryGetVarAddressWithSource("Main", "Count.3", out string bit));
            Assert.NotEqual("", bit);
            // An INT holds bits 0 to 15.
            Assert.False(varAddresses.TryGetVarAddressWithSource("Main", "Count.20", out _));
        }

        [Fact]
        public void CompiledUsageFillsTheResourceRows()
        {
            var addresses = new IspAhAddressManager(new AsAddressOptionManager());
            var project = new ProgrammingProject(new PouManager(), new DutManager(), new GlobalVarManager(), new TaskManager(), new FbInstanceManager(8), new InterfaceManager(), null, null);
            var device = new DeviceInfoObject { ProgramSize = 64000, HowManyByteOneStep = 4, SourceCodeSize = 1024 };
            // As the AS's ISP compilation function makes it: FB and SFC memory in rows of their own.
            var resources = new IspProgResourceFunction(device, addresses, project, true);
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
                sfcAddressUsage = 7,
            });

            var rows = resources.ProgResourceList.ToList();
            Assert.Equal((100L, 16000L), (rows[0].Used, rows[0].Total));
            // The AS's W words: 25000 for programs, 5000 retained; its U words: 16384 for FBs, 32768 for SFC.
            Assert.Equal((30L, 25000L), (rows[2].Used, rows[2].Total));
            Assert.Equal((5L, 5000L), (rows[3].Used, rows[3].Total));
            Assert.Equal((12L, 16384L), (rows[4].Used, rows[4].Total));
            Assert.Equal((7L, 32768L), (rows[5].Used, rows[5].Total));
            Assert.All(rows, r => Assert.True(r.IsCompiled));
        }

        [Fact]
        public void ACopyOfALockedAndForcedMonitorValueStaysForced()
        {
            var source = new PelreLin.DranoVel.Programming.Address.OnLine.MonitorEnumWrapper { IsLocked = true, IsForceOn = true };

            var copy = PelreLin.DranoVel.Programming.Address.OnLine.MonitorEnumWrapper.DeepCopy(source);

            Assert.True(copy.IsLocked);
            Assert.True(copy.IsForceOn);
        }

        [Fact]
        public void AValueTypedInThirtyTwoBitModeIsUndoableAndMarksTheProject()
        {
            var undo = new PelreLin.DranoVel.Undo.UndoableActionManager();
            var word = new PelreLin.DranoVel.Programming.Address.AddressInfo { SizeUnit = PelreLin.DIAStudio.Programming.Address.SizeUnit.W };
            var high = new PelreLin.DranoVel.Programming.Address.Edit.AddressEdit(true) { AddressInfo = word, UndoActionManager = undo };
            var low = new PelreLin.DranoVel.Programming.Address.Edit.AddressEdit(true) { AddressInfo = word, UndoActionManager = undo, NextEdit = high };
            int modified = 0;
            low.ProjectModified += (s, e) => modified++;
            low.SwitchEditBit(PelreLin.DIAStudio.Programming.Address.Edit.EditDisplayBit.Bit32);

            // Only the lower half changes.
            low.EditValue = "5";
            Assert.Equal("5", low.ActualValue);
            Assert.True(modified > 0);

            undo.Undo();
            Assert.Equal("0", low.ActualValue);
        }

        [Fact]
        public void TheAddressPickerOpensOnACSheetWithoutDataExchangeInfo()
        {
            var addresses = new IspAhAddressManager(new AsAddressOptionManager());
            var sheet = new CGlobalVarWorkSheet();

            var picker = new PelreLin.DranoVel.Programming.Address.View.Module.QuamevikAddressReferenceViewModel(addresses, new ElementaryType(ElementaryDataType.INT), sheet, "D100", false);
            var ispPicker = new PelreLin.DranoVel.Programming.Address.View.Module.IspAddressReferenceViewModel(null, addresses, new ElementaryType(ElementaryDataType.INT), sheet, "D100");

            Assert.Empty(picker.AddressLengthList);
            Assert.Empty(ispPicker.AddressLengthList);
        }
    }
}
