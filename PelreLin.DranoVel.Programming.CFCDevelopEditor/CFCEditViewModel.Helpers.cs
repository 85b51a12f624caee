// Helpers of the editor view model that its other parts call and no file of part 134 holds,
// written from their callers.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.Programming.Library.ToolboxManager;
using PelreLin.DranoVel.IntelliSense.Module;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Resources;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using SolsaVel.Programming.CFC.Command;
using SolsaVel.Programming.CFC.GraphicObject;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor
{
    public partial class CFCEditViewModel
    {
        #region Operator button

        /// <summary>The operator the split button places (OUT, AND, OR or a compare command).</summary>
        public string CurrentOperatorName
        {
            get { return _currentOperatorName; }
            set
            {
                _currentOperatorName = value;
                RaisePropertyChanged(nameof(CurrentOperatorName));
            }
        }

        /// <summary>The operators the device and the POU allow, one command each.</summary>
        public ObservableCollection<string> OperatorNames { get; } = new ObservableCollection<string>();

        public void UpdateBindingOperatorCombobox()
        {
            OperatorNames.Clear();
            foreach (var item in GetOpApiList())
            {
                OperatorNames.Add(item.Name);
            }

            if (string.IsNullOrEmpty(CurrentOperatorName) || !OperatorNames.Contains(CurrentOperatorName))
            {
                CurrentOperatorName = OperatorNames.FirstOrDefault();
            }
        }

        /// <summary>Places a block of the operator on the chart and makes it the button's operator.</summary>
        public void CreateOperatorBlockByPopupMenu(string operatorName)
        {
            if (string.IsNullOrEmpty(operatorName) || Controller == null || !Controller.CanEdit)
            {
                return;
            }

            var blockInfo = GetApiBlockInformation(operatorName);
            if (blockInfo != null)
            {
                CurrentOperatorName = operatorName;
                CreateCommandBlock(blockInfo, false);
            }
        }

        private void CreateCommandBlock(CfcBlockInfo blockInfo, bool isFixedAfterAdd)
        {
            Controller?.CreateCommandBlock(blockInfo, isFixedAfterAdd);
        }

        /// <summary>
        /// A compare command is offered when the POU may hold it: program-only commands not in a
        /// function block, FB-only commands not in a program.
        /// </summary>
        private bool IsSupportCompareCommand(string commandName)
        {
            var manager = libraryFunction?.CompareCommandManager;
            if (manager == null || string.IsNullOrEmpty(commandName))
            {
                return false;
            }

            bool isFb = curPou?.PouType == PouType.FUNCTION_BLOCK;
            return isFb ? !manager.IsProgramCompareCommand(commandName) : !manager.IsFBCompareCommand(commandName);
        }

        #endregion

        #region Toolbox and library

        /// <summary>A toolbox instruction double-clicked: its block is placed on the chart.</summary>
        public void ToolboxItem_DoubleClick(object sender, ToolItemEventArgs e)
        {
            if (e?.API == null || Controller == null || !Controller.CanEdit)
            {
                return;
            }

            CreateApiBlockOnDesigner(e.API);
        }

        /// <summary>F1 on a toolbox instruction opens its help.</summary>
        public void KeyDownEvent(object sender, ToolItemEventArgs e)
        {
            if (e?.API != null && e.Key == System.Windows.Input.Key.F1)
            {
                InvokeHelp(e.API.Name);
            }
        }

        /// <summary>
        /// A library POU double-clicked: it is imported into the project when the project has no POU
        /// of that name, and its block is placed on the chart.
        /// </summary>
        private void AddPLCLibraryAndPopupAddSymbol(PLCLibraryItem libData, bool isFixedAfterAdd)
        {
            POU pou = (libData as ProgrammingSyvoNiaPouItem)?.Pou ?? (libData as ProgrammingUserDefinedLibraryPouItem)?.Pou;
            if (pou == null || programmingProject == null || Controller == null || !Controller.CanEdit)
            {
                return;
            }

            if (!programmingProject.PouManager.IsPouExist(pou.Name))
            {
                pou.GlobalId = Guid.NewGuid();
                projectReader?.PouPasteOperation(programmingProject, pou, false);
            }

            CreateFbBlockOnDesigner(pou, isFixedAfterAdd);
        }

        private void PopupHelpMainPage()
        {
            string prefix = ManualUtility.GetProductSuffix(deviceInfoObject?.ProductType);
            ManualUtility.OpenManulByTopic(ResourcePath.Manual, ResourcePath.InstructionManual, prefix, string.Empty, UIFrameworkManager.LanguageManager.CurrentCulture, true);
        }

        #endregion

        #region Function block instances

        /// <summary>The instance of the project that a variable of this POU (or FB instance) names.</summary>
        private bool TryGetFbInstanceByVariableName(string varName, out FbInstance instance)
        {
            string owner = fbInstance != null ? fbInstance.FullInstancePath : curPou?.Name;
            string fullVarName = owner + "." + varName;
            instance = programmingProject?.FbInstanceManager.FbInstanceList.FirstOrDefault(x => x.FullInstancePath.Equals(fullVarName));
            return instance != null;
        }

        private ProgramLocation GetFbInstanceProgramLocation(int lineNum, POU fbPou)
        {
            ProgramLocation location = new ProgramLocation(fbPou.Name, string.Empty, lineNum, Guid.Empty);
            if (fbPou.IsUsedNameSpace)
            {
                location.NameSpace = fbPou.NameSpace;
            }
            return location;
        }

        #endregion

        #region Variables

        /// <summary>
        /// A pin of a block that no instruction-specific search is mapped to takes any variable;
        /// MOV also lists the timer and counter values.
        /// </summary>
        private bool CheckAnonymousVariable(BlockVariable blockVariable, out bool addEnumCount)
        {
            string blockName = blockVariable.ParentBlock?.TypeName;
            addEnumCount = blockName == "MOV";
            return string.IsNullOrEmpty(blockName)
                || !IspApiSearchLogicMapping.Dictionary.ContainsKey(new Tuple<string, string>(blockName, blockVariable.FormalParameter));
        }

        /// <summary>
        /// The type and scope of a variable generated for a pin: the pin's first type; in a function
        /// block a timer or counter becomes an instance member (VAR) like any other variable.
        /// </summary>
        private BaseType CheckDataTypeBaseOnPou(bool isFunctionBlock, string blockTypeName, BaseType dataType, ref VarScope scope)
        {
            if (isFunctionBlock)
            {
                scope = VarScope.VAR;
            }
            return dataType;
        }

        /// <summary>A bit device can be switched on and off while monitoring.</summary>
        private MonitorAttribute CanAddressBeSetOnAndOff(string address, out Addressing addressing)
        {
            addressing = null;
            if (addressManager == null || string.IsNullOrEmpty(address) || !addressManager.ValidateAddressFormat(address.ToUpper(), out addressing))
            {
                return MonitorAttribute.None;
            }
            return addressManager.CanAddressBeSetOnAndOff(address) ? MonitorAttribute.ReadWrite : MonitorAttribute.None;
        }

        /// <summary>A word device can be written while monitoring; a decorated or aggregated one only read; a bit device not.</summary>
        private MonitorAttribute CanAddressBeSetValue(string address, out Addressing addressing)
        {
            addressing = null;
            if (addressManager == null || string.IsNullOrEmpty(address) || !addressManager.ValidateAddressFormat(address.ToUpper(), out addressing))
            {
                return MonitorAttribute.None;
            }
            if (addressManager.CanAddressBeSetOnAndOff(address))
            {
                return MonitorAttribute.None;
            }
            return addressing.Decoration != null || addressing.BitsAggregation != null ? MonitorAttribute.ReadOnly : MonitorAttribute.ReadWrite;
        }

        #endregion
    }

    /// <summary>The kinds of constant text a pin expression may be.</summary>
    internal static class ExpressionTextExtensions
    {
        public static bool IsConstants(this string text) => Utilities.IsConstants(text);

        public static bool IsFloatingPoint(this string text) => Utilities.IsIecFloatingPoint(text);

        /// <summary>A string literal: text in single or double quotes.</summary>
        public static bool IsString(this string text) =>
            text != null && text.Length >= 2
            && ((text.StartsWith("'") && text.EndsWith("'")) || (text.StartsWith("\"") && text.EndsWith("\"")));

        public static bool IsConstantsExpression(this string text, DisplayFormat format) => Utilities.IsConstantsExpression(text, format);
    }
}

namespace PelreLin.DranoVel.Programming
{
    /// <summary>The CFC editor's own texts.</summary>
    internal static class CFCDevelopEditorLanguage
    {
        public static string BOP_INPUT_WORDS_BY_PREFIX => "Input words by prefix";
    }
}
