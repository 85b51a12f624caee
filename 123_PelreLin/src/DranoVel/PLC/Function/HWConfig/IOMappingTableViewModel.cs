using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.Layout;

namespace PelreLin.DranoVel.Plc.Function.HWConfig
{
    /// <summary>
    /// The document of one module's I/O mapping table (IOMappingTableView): the rows of its
    /// model, the selected row, the checks of the values and types the user enters, and the
    /// binding of rows to variables (an existing one by name or address, or a new one made in
    /// the row's sheet at the row's address).
    /// </summary>
    public class IOMappingTableViewModel : DocumentPanelViewModel
    {
        private const string REG_DATATYPE_BOOL = "BOOL";
        private const string REG_DATATYPE_REAL = "REAL";
        private readonly IOMappingTableModel model;
        private readonly HWMsg hwMsg = new HWMsg();
        private RegisterDataInfo selectedRegister;

        public IOMappingTableViewModel(IOMappingTableModel model)
        {
            this.model = model;
            NotifyHWchange = new NotifyHWCfgChange(HWFuncList.IO_MAPPING_TABLE_VM);
            DisplayName = model.Module.ModuleName;
        }

        public IControllerModuleBase Module => model.Module;

        public ObservableCollection<RegisterDataInfo> RegisterDataInfoList => model.RegisterDataInfoList;

        public NotifyHWCfgChange NotifyHWchange { get; }

        /// <summary>The rows the table shows at present (the view sets them while scrolling).</summary>
        public List<RegisterDataInfo> VisibleRegisterList { get; set; } = new List<RegisterDataInfo>();

        public RegisterDataInfo SelectedRegister
        {
            get => selectedRegister;
            set => Set(ref selectedRegister, value, nameof(SelectedRegister));
        }

        /// <summary>
        /// A value fits the row's type: TRUE/FALSE for BOOL, a number of the type's range for
        /// WORD (16 bits, signed or not), DWORD (32 bits) and REAL. An empty value is allowed.
        /// </summary>
        public bool IsSetValueLegal(RegisterDataInfo register, string value)
        {
            if (string.IsNullOrEmpty(value))
                return true;
            switch (register.Type)
            {
                case REG_DATATYPE_BOOL:
                    return bool.TryParse(value, out _);
                case "WORD":
                    return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long word) && word >= short.MinValue && word <= ushort.MaxValue;
                case "DWORD":
                    return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long dword) && dword >= int.MinValue && dword <= uint.MaxValue;
                case REG_DATATYPE_REAL:
                    return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out _);
                default:
                    return true;
            }
        }

        /// <summary>Unbinds the variables of the rows and of all their sub-rows.</summary>
        public void IterateRemoveAssignedVariableOfRegister(IEnumerable<RegisterDataInfo> registers)
        {
            foreach (var register in registers ?? Enumerable.Empty<RegisterDataInfo>())
            {
                register.Variable = null;
                IterateRemoveAssignedVariableOfRegister(register.SubRegisterDataInfoList);
            }
        }

        /// <summary>
        /// Sets the row's type; a REAL row is one value, so its word sub-rows are disabled, any
        /// other type enables them again.
        /// </summary>
        public void RefreshUIRegisterDataInfoList(RegisterDataInfo register, string type)
        {
            register.Type = type;
            foreach (var sub in register.SubRegisterDataInfoList ?? Enumerable.Empty<RegisterDataInfo>())
                sub.SetSelfAndChildrenItemEnable(type != REG_DATATYPE_REAL);
        }

        /// <summary>The elementary type named by the row's type (BOOL, WORD, DWORD, REAL, ...).</summary>
        public bool TryParseVarDataType(RegisterDataInfo register, out BaseType baseType)
        {
            baseType = null;
            if (register?.Type == null || !Enum.TryParse(register.Type, true, out ElementaryDataType dataType))
                return false;
            baseType = new ElementaryType(dataType);
            return true;
        }

        /// <summary>
        /// The variable may take the address unless another variable of the table's sheets
        /// already sits there with another type.
        /// </summary>
        public bool IsDataTypeChangeValid(string address, Variable variable)
        {
            return !model.GlobalVariableManager.GlobalVarWorkSheetList.SelectMany(s => s.VariableWorkSheet)
                .Any(v => v != variable && v.Address == address && v.DataType.ToString() != variable.DataType.ToString());
        }

        /// <summary>
        /// Binds the row to the variable of its sheet that sits at its address with its type;
        /// false when the address holds a variable of another type.
        /// </summary>
        public bool BindingVariableByAddress(RegisterDataInfo register)
        {
            if (register?.GlobalVarWorkSheet == null || register.AllocatedAddress == null)
                return true;
            string address = register.AllocatedAddress.Split('-').First();
            var atAddress = register.GlobalVarWorkSheet.VariableWorkSheet.Where(v => v.Address == address).ToList();
            var match = atAddress.FirstOrDefault(v => v.DataType.ToString() == register.Type);
            if (match != null)
                register.Variable = match;
            return match != null || atAddress.Count == 0;
        }

        /// <summary>The names the selected row may bind: its sheet's variables of its type, free or at its address.</summary>
        public void SetVariableListOfRegister()
        {
            var register = SelectedRegister;
            if (register?.GlobalVarWorkSheet == null)
                return;
            string address = register.AllocatedAddress?.Split('-').First();
            register.VariableNameList.Clear();
            foreach (var variable in register.GlobalVarWorkSheet.VariableWorkSheet
                .Where(v => v.DataType.ToString() == register.Type && (string.IsNullOrEmpty(v.Address) || v.Address == address)))
                register.VariableNameList.Add(variable.Name);
        }

        /// <summary>A new variable needs a sheet, a valid name that no variable of the sheet has, and a row type.</summary>
        public bool CanVarBeAdded(RegisterDataInfo register, string name)
        {
            var sheet = register?.GlobalVarWorkSheet;
            if (sheet == null || string.IsNullOrWhiteSpace(name) || !TryParseVarDataType(register, out _))
                return false;
            if (sheet.KeyWordManager_IsValidObjectName != null && !sheet.KeyWordManager_IsValidObjectName(name))
                return false;
            return !sheet.TryGetVariableByName(name, out _);
        }

        /// <summary>
        /// Makes a global variable of the row's type in the row's sheet, at the row's address
        /// (the Variable setter gives it the address), and binds the row to it.
        /// </summary>
        public bool AddNewVariable(RegisterDataInfo register, string name, out VarWorkSheet sheet, out Variable variable, out string errorMsg)
        {
            sheet = register?.GlobalVarWorkSheet;
            variable = null;
            errorMsg = null;
            if (!CanVarBeAdded(register, name) || !TryParseVarDataType(register, out BaseType baseType))
            {
                errorMsg = UIFrameworkManager.LanguageManager?.GetString("PRG_VAR_NAME_INVALID");
                return false;
            }
            variable = new Variable(name, baseType, VarScope.VAR_GLOBAL);
            sheet.AddVariable(variable);
            register.Variable = variable;
            register.VariableNameList.Add(name);
            return true;
        }

        public void MsgNoApplicableVariable()
        {
            hwMsg.MessageToErrorList(ErrorListItemType.Message, UIFrameworkManager.LanguageManager?.GetString("HWC_MSG_NO_APPLICABLE_VARIABLE"),
                UIFrameworkManager.LanguageManager?.GetString("BOP_HWconfig"), DisplayName);
        }
    }
}
