/*
 * Holds one PLC register row in the hardware configuration: its allocated address, data type,
 * array length, the type strings offered for it, its display format, a value to set, and an
 * optional binding to a global variable. Setting DataType or Length rebuilds TypeList through
 * RefreshRegisterType, which assigns Type. The Type setter rebuilds the display formats and, for
 * X/Y arrays, rewrites AllocatedAddress, which then decides CanBeForced. Binding goes through
 * Variable and VariableName, which both use ChangeAssignedVariable to match a variable by name,
 * type and address and to write the register's start address into it. Enable and selection flags
 * cascade into SubRegisterDataInfoList.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.Layout;

#endregion

namespace PelreLin.DranoVel.Plc.Function.HWConfig
{
    public class RegisterDataInfo : DocumentPanelViewModel
    {
        #region Constructors
        
        /// <summary>
        /// The SetValue setter compares the BOOL value strings case-insensitively, and also accepts
        /// "0" and "1".
        /// </summary>
        private const string REG_BOOL_VALUE_FALSE = "FALSE";
        private const string REG_BOOL_VALUE_TRUE = "TRUE";
        /// <summary>
        /// After Type is upper-cased, SetValue accepts only the BOOL, WORD, DWORD and REAL names.
        /// SetDisplayFormatList matches these names case-sensitively. Union16 and Union32 are extra
        /// TypeList entries offered for Union registers.
        /// </summary>
        private const string REG_DATATYPE_BOOL = "BOOL";
        private const string REG_DATATYPE_DWORD = "DWORD";
        private const string REG_DATATYPE_REAL = "REAL";
        private const string REG_DATATYPE_Union16 = "Union16";
        private const string REG_DATATYPE_Union32 = "Union32";
        private const string REG_DATATYPE_WORD = "WORD";
        private const string REG_TYPE_X = "X";
        private const string REG_TYPE_Y = "Y";

        /// <summary>
        /// Constructor by reg
        /// </summary>
        public RegisterDataInfo(GlobalVarManager globalVariableManager, AddressManager addressManager, RegisterType registertype, int bitOfLength_RegXY)
        {
            // Only Normal_LocalVar and Global sheets are copied.
            // GlobalVarWorkSheetList_CollectionChanged applies the same filter to keep this copy
            // in step with the manager's list.
            GlobalVarWorkSheetList = new ObservableCollection<GlobalVarWorkSheet>(globalVariableManager.GlobalVarWorkSheetList.Where(x => x.Type == GlobalVarSheetType.Normal_LocalVar || x.Type == GlobalVarSheetType.Global));
            _globalVariableManager = globalVariableManager;
            // The manager's collection holds a reference to this instance through the subscription
            // until OnDispose removes it.
            _globalVariableManager.GlobalVarWorkSheetList.CollectionChanged += GlobalVarWorkSheetList_CollectionChanged;
            _addressManager = addressManager;
            RegisterType = registertype;
            // Number of bits per word for X/Y registers. The Type setter uses it to compute the
            // end of an array's address range, and a value of zero or less skips that calculation.
            _bitOfLength_RegXY = bitOfLength_RegXY;
        }
        
        #endregion Constructors
        
        #region Protected Methods
        
        /// <inheritdoc/>
        protected override void OnDispose()
        {
            // A second dispose returns here, before any member is touched again; after the first
            // dispose _globalVariableManager is already null.
            if (_isDisposed)
            {
                return;
            }
            if (_globalVariableManager.GlobalVarWorkSheetList != null)
            {
                _globalVariableManager.GlobalVarWorkSheetList.CollectionChanged -= GlobalVarWorkSheetList_CollectionChanged;
            }
            // Only this row's filtered copy is emptied; the manager's list is left as it is.
            GlobalVarWorkSheetList.Clear();
            DisplayFormatList?.Clear();
            if (SubRegisterDataInfoList != null)
            {
                SubRegisterDataInfoList.Clear();
                SubRegisterDataInfoList = null;
            }
            ParentRegister = null;
            // This goes through the GlobalVarWorkSheet setter, which also clears a bound Variable
            // through its own setter. The next line then drops the previous binding that the
            // Variable setter left in _oldVar.
            GlobalVarWorkSheet = null;
            _oldVar = null;
            Variable = null;
            DisplayFormatList = null;
            MultiLanguage_DisplayFormat = null;
            _globalVariableManager = null;
            _isDisposed = true;
            base.OnDispose();
        }
        
        #endregion Protected Methods
        
        #region Public Properties
        /// <summary>
        /// AllocatedAddress
        /// </summary>
        public string AllocatedAddress
        {
            get => _allocatedAddress;
            set
            {
                // CanBeForced is recomputed only when the Set call reports a changed address.
                if (Set(ref _allocatedAddress, value, nameof(AllocatedAddress)))
                {
                    if (RegisterType == RegisterType.X || RegisterType == RegisterType.Y)
                    {
                        // On X/Y registers only a single bit address with a dot and no dash, such
                        // as "X0.3", can be forced. A range such as "X0.0-X1.3", or a bare word
                        // such as "X3", cannot.
                        if (value.Contains('.') && !value.Contains('-'))
                        {
                            CanBeForced = true;
                            return;
                        }
                    }
                    // Every other register type, and every X/Y address that is not a single bit,
                    // clears CanBeForced. The IsForced setter then refuses true.
                    CanBeForced = false;
                }
            }
        }

        /// <summary>
        /// Bit地址
        /// </summary>
        public int BitAddressNumber { get; set; }
        /// <summary>
        /// 起始的Bit地址
        /// </summary>
        public int BitBeginAddress { get; set; }
        /// <summary>
        /// 是否能设置值
        /// </summary>
        public bool CanSetValue { get => _canSetValue; private set => Set(ref _canSetValue, value, nameof(CanSetValue)); }
        /// <summary>
        /// 是否可以绑定变量
        /// </summary>
        public bool CanUseVariable { get => _canUseVariable; private set => Set(ref _canUseVariable, value, nameof(CanUseVariable)); }
        /// <summary>
        /// 数据类型
        /// </summary>
        public DataType DataType
        {
            get => _dataType;
            set
            {
                // There is no equality check, so assigning the same type again still rebuilds
                // TypeList and reassigns Type.
                _dataType = value;
                // LREAL and STRING registers cannot be bound to a variable; every other type can.
                if (_dataType == DataType.LREAL || _dataType == DataType.STRING)
                {
                    CanUseVariable = false;
                }
                else
                {
                    CanUseVariable = true;
                }
                // RefreshRegisterType reads both the data type and the length. Setting Length
                // afterwards rebuilds everything again, so the final TypeList reflects both values
                // once both are assigned.
                RefreshRegisterType();
            }
        }
        /// <summary>
        /// Description
        /// </summary>
        public new string Description
        {
            get => _description;
            set => 
                Set(ref _description, value, nameof(Description));
        }
        /// <summary>
        /// English Description
        /// </summary>
        public string Description_English
        {
            get => _englishDescription;
            set => Set(ref _englishDescription, value, nameof(Description_English));
        }
        /// <summary>
        /// IsEnable
        /// </summary>
        public bool IsEnable
        {
            get => _isEnabled;
            set
            {
                // Disabling a row also deselects it, and through the IsSelected setter it
                // deselects the children too.
                Set(ref _isEnabled, value, nameof(IsEnable));
                if (!value && IsSelected)
                {
                    IsSelected = false;
                }
            }
        }
        /// <summary>
        /// 单个区域中是否有错误代码，目前只要针对AIO
        /// </summary>
        public bool IsErrorCodeInAIO { get; set; }
        /// <summary>
        /// 是否输入
        /// </summary>
        public bool IsInput { get; set; }
        /// <summary>
        /// IsSelected
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // A disabled row refuses selection: any requested value is stored as false.
                if (!IsEnable)
                {
                    value = false;
                }
                Set(ref _isSelected, value, nameof(IsSelected));
                // Selection is pushed to every child. Each child applies its own IsEnable check,
                // so a disabled child stays unselected while its parent is selected.
                if (SubRegisterDataInfoList != null)
                {
                    foreach (var item in SubRegisterDataInfoList)
                    {
                        item.IsSelected = value;
                    }
                }
            }
        }
        /// <summary>
        /// 数组长度
        /// </summary>
        public int Length
        {
            get => _length;
            set
            {
                // The Set result is ignored, so RefreshRegisterType runs even when the length is
                // unchanged.
                Set(ref _length, value, nameof(Length));
                RefreshRegisterType();
            }
        }
        /// <summary>
        /// 父Register
        /// </summary>
        public RegisterDataInfo ParentRegister { get; set; }
        /// <summary>
        /// 数据区域类型
        /// </summary>
        public RegisterType RegisterType { get; set; }
        /// <summary>
        /// 子RegisterDataInfo
        /// </summary>
        public ObservableCollection<RegisterDataInfo> SubRegisterDataInfoList { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        public string Type
        {
            get => _type;
            set
            {
                // This early return means that assigning the same type again, as
                // RefreshRegisterType often does, keeps the chosen display format and SetValue
                // instead of resetting them.
                if (value == _type)
                    return;

                // The display format list is rebuilt before _type changes. So the DisplayFormat
                // setter called inside still reads the previous Type when it converts SetValue.
                SetDisplayFormatList(value);
                _type = value;
                // The address is rewritten only for arrays longer than one element on X or Y
                // registers that already have an address.
                if (Length > 1)
                {
                    if (RegisterType == RegisterType.X || RegisterType == RegisterType.Y)
                    {
                        if (AllocatedAddress != null)
                        {
                            // An ARRAY type becomes a bit range. Any other type, for example WORD
                            // offered for 16 BOOLs, cuts the address back to its word part.
                            if (_type.StartsWith("ARRAY") && _bitOfLength_RegXY > 0)
                            {
                                // The end word also counts a partly used last word. With 16 bits
                                // per word and WordAddressNumber 5, Length 20 gives 5 + 1 = 6, and
                                // Length 32 (remainder 0) gives 5 + 2 - 1 = 6.
                                var newWord = Length % _bitOfLength_RegXY > 0 ? WordAddressNumber + (Length / _bitOfLength_RegXY) : WordAddressNumber + Length / _bitOfLength_RegXY - 1;
                                // For Length = 20 the end bit is 4 - 1 = 3, which gives
                                // "X0.0-X1.3". When the remainder is zero, the
                                // end bit becomes the last bit of the word (15 for a 16-bit word).
                                // A remainder of exactly 1 gives end bit 0.
                                var newBit = Length % _bitOfLength_RegXY > 0 ? Length % _bitOfLength_RegXY - 1 : _bitOfLength_RegXY - 1;
                                // The range always starts at bit 0 of WordAddressNumber, whatever
                                // BitAddressNumber holds. Because of the dash, the
                                // AllocatedAddress setter then clears CanBeForced.
                                AllocatedAddress = RegisterType.ToString() + WordAddressNumber.ToString() + ".0-" + RegisterType.ToString() + newWord.ToString() + "."
                                    + newBit.ToString();
                            }
                            else
                            {
                                // For example, "X3.0-X3.15" becomes "X3". With no dot left, the
                                // setter clears CanBeForced.
                                AllocatedAddress = AllocatedAddress.Split('.').FirstOrDefault();
                            }
                        }
                    }
                }
                // The notification is raised after any address change, and also when the address
                // was left untouched.
                RaisePropertyChanged(nameof(Type));
            }
        }
        /// <summary>
        /// 字地址
        /// </summary>
        public int WordAddressNumber { get; set; }
        /// <summary>
        /// 起始字位置
        /// </summary>
        public int WordBeginAddress { get; set; }
        #endregion Public Properties

        #region GlobalVar

        /// <summary>
        /// This reads _variable directly. It turns false when SetSelfAndChildrenItemEnable or
        /// RemoveHwTagTableVariable clears that field without going through the Variable setter.
        /// </summary>
        public bool IsBindVar
        {
            get
            {
                return _variable != null;
            }
        }

        public bool IsGlobalVarWorkSheetExisted
        {
            get => _isGlobalVarWorkSheetExisted;
            // The GlobalVarWorkSheet setter keeps this equal to whether a worksheet is selected.
            set => Set(ref _isGlobalVarWorkSheetExisted, value, nameof(IsGlobalVarWorkSheetExisted));
        }

        public GlobalVarWorkSheet GlobalVarWorkSheet
        {
            get => _globalVarWorkSheet;
            set
            {
                // Switching to another worksheet, or to null, first clears a bound variable
                // through the Variable setter, so a binding never outlives a sheet change made
                // here.
                if (_globalVarWorkSheet != value)
                {
                    if (_variable != null)
                    {
                        Variable = null;
                    }
                    _globalVarWorkSheet = value;
                    RaisePropertyChanged(nameof(GlobalVarWorkSheet));
                    IsGlobalVarWorkSheetExisted = value != null;
                }
            }
        }
        /// <summary>
        /// The filtered mirror is created once in the constructor. The change handler fills and
        /// empties it and OnDispose clears it, but it is never replaced.
        /// </summary>
        public ObservableCollection<GlobalVarWorkSheet> GlobalVarWorkSheetList
        {
            get;
        }

        public Tag.Variable Variable
        {
            get => _variable;
            set
            {
                // Assigning the variable that is already bound does nothing, so the address is not
                // rewritten and no notification is raised.
                if (value != _variable)
                {
                    // The previous binding is kept in _oldVar, where RemoveHwTagTableVariable can
                    // still find it.
                    _oldVar = _variable;
                    if (value != null)
                    {
                        // A newly bound variable receives the start of the register's range:
                        // "X0.0-X1.3" gives "X0.0", and a single address is used as it is.
                        value.Address = AllocatedAddress.Split('-').First();
                    }
                    _variable = value;
                    RaisePropertyChanged(nameof(Variable));
                    // When nothing was bound before, ChangeAssignedVariable looks the name up
                    // again across the worksheets. It may rebind to the first matching variable,
                    // which re-enters this setter. When a previous binding existed, it only checks
                    // the address.
                    ChangeAssignedVariable(_oldVar, value != null ? value.Name : null);
                    // This keeps VariableName in step. Its setter runs ChangeAssignedVariable once
                    // more, which finds nothing left to change.
                    VariableName = Variable?.Name;
                }
            }
        }

        public string VariableName
        {
            get { return _variableName; }
            set
            {
                // Typing a name binds the first matching variable only while nothing is bound.
                // When a variable is already bound, a new name does not rebind it.
                ChangeAssignedVariable(_variable, value);
                // The bound variable's name is stored, not the typed text. So a name that matches
                // no variable leaves VariableName at the current binding's name, or null.
                Set(ref _variableName, Variable?.Name, nameof(VariableName));
            }
        }
        #endregion GlobalVar

        #region 操作

        /// <summary>
        /// 是否可以强制
        /// </summary>
        public bool CanBeForced
        {
            get => _canBeForced;
            // Only the AllocatedAddress setter assigns this value.
            private set => Set(ref _canBeForced, value, nameof(CanBeForced));
        }
        /// <summary>
        /// 当前值
        /// </summary>
        public string CurrentValue
        {
            get => _currentValue;
            set => Set(ref _currentValue, value, nameof(CurrentValue));
        }
        /// <summary>
        /// 小数点位数
        /// </summary>
        public int DecimalPlace
        {
            get => _decimalPlace;
            set => Set(ref _decimalPlace, value, nameof(DecimalPlace));
        }
        /// <summary>
        /// 显示格式
        /// </summary>
        public DisplayFormat DisplayFormat
        {
            get => _displayFormat;
            set
            {
                if (value != _displayFormat)
                {
                    // The outgoing format is kept so that the current SetValue text can be
                    // converted from the old representation to the new one.
                    _oldDisplayFormat = _displayFormat;
                    Set(ref _displayFormat, value, nameof(DisplayFormat));
                    DisplayBit displayBit;
                    // Type is parsed case-insensitively as a DisplayBit member. Array, Union and
                    // other type strings that do not parse leave SetValue untouched.
                    if (Enum.TryParse(Type, true, out displayBit))
                    {
                        if (!string.IsNullOrEmpty(SetValue))
                        {
                            string newValue;
                            // The conversion width comes from SizeConverter: DWORD uses XL and
                            // every other type uses XW. DecimalPlace is also passed to the
                            // conversion.
                            if (Conversion.TryStringConvertByFormat(SetValue, _oldDisplayFormat, value, SizeConverter(displayBit), out newValue, DecimalPlace))
                            {
                                if (SetValue.Split('#').First() != "2" || SetValue.Split('#').First() != "10" || SetValue.Split('#').First() != "16")
                                {
                                    // This goes through the SetValue setter, which checks the new
                                    // text against the current Type.
                                    SetValue = newValue;
                                }

                                // An ASCII result that contains '?' clears SetValue and leaves the
                                // setter early.
                                if (value == DisplayFormat.ASCII)
                                {
                                    if (newValue.Contains("?"))
                                    {
                                        SetValue = null;
                                        return;
                                    }
                                }
                            }
                            else
                            {
                                // When the text cannot be converted to the new format, the pending
                                // value is cleared rather than kept in the old notation.
                                SetValue = null;
                            }
                        }                        
                    }
                }
            }
        }
        /// <summary>
        /// 显示格式列表
        /// </summary>
        public ObservableCollection<EnumToMultiLanguage<DisplayFormat>> DisplayFormatList
        {
            get => _displayFormatList;
            private set => Set(ref _displayFormatList, value, nameof(DisplayFormatList));
        }
        /// <summary>
        /// 列表排序需要的位置参数
        /// </summary>
        public int DisplayIndex
        {
            get => _displayIndex;
            set => Set(ref _displayIndex, value, nameof(DisplayIndex));
        }
        /// <summary>
        /// 图片地址
        /// </summary>
        public string ImagePath
        {
            get => _imagePath;
            set => Set(ref _imagePath, value, nameof(ImagePath));
        }
        /// <summary>
        /// IsForced
        /// </summary>
        public bool IsForced
        {
            get => _isForced;
            // True is stored only while CanBeForced is true. IsForced is not reset if CanBeForced
            // later turns false.
            set => Set(ref _isForced, CanBeForced & value, nameof(IsForced));
        }
        /// <summary>
        /// 多语言显示格式
        /// </summary>
        public EnumToMultiLanguage<DisplayFormat> MultiLanguage_DisplayFormat
        {
            get => _multiLanguage_DisplayFormat;
            set
            {
                // A null selection keeps the current DisplayFormat but stores null as the selected
                // wrapper.
                if (value != null)
                {
                    // The format is applied before the wrapper is stored, so SetValue is converted
                    // first.
                    DisplayFormat = value.Value;
                }

                Set(ref _multiLanguage_DisplayFormat, value, nameof(MultiLanguage_DisplayFormat));
            }
        }
        /// <summary>
        /// 设置值
        /// </summary>
        public string SetValue
        {
            get => _setValue;
            set
            {
                // The check passes when the text differs from the stored value or from
                // CurrentValue. So assigning the same text again is still validated when it
                // differs from the live value.
                if (_setValue != value || value != _currentValue)
                {

                    // Type is upper-cased, so "bool" or "Word" match as well. A null Type, array
                    // types and Union types fall to the default case and are rejected.
                    switch (Type?.ToUpper())
                    {
                        case REG_DATATYPE_BOOL:
                            // For BOOL only "0", "1", TRUE or FALSE in any case is kept. Null or
                            // any other text is ignored, so a BOOL SetValue cannot be cleared
                            // through this setter.
                            if (value != "0" && value != "1" && !string.Equals(value, REG_BOOL_VALUE_TRUE, StringComparison.OrdinalIgnoreCase) &&
                                !string.Equals(value, REG_BOOL_VALUE_FALSE, StringComparison.OrdinalIgnoreCase))
                                return;
                            break;
                        case REG_DATATYPE_WORD:
                        case REG_DATATYPE_DWORD:
                        // Numeric types accept any text, including null; its format is not checked
                        // here.
                        case REG_DATATYPE_REAL:
                            break;
                        default:
                            return;
                    }

                    _setValue = value;
                    RaisePropertyChanged(nameof(SetValue));
                }
            }
        }
        #endregion 操作


        #region 数据

        /// <summary>
        /// 可用数据类型
        /// </summary>
        public ObservableCollection<string> TypeList { get; } = new ObservableCollection<string>();
        /// <summary>
        /// 变量名称列表
        /// </summary>
        public IList<string> VariableNameList { get; } = new ObservableCollection<string>();
        #endregion 数据

        #region Public Methods

        /// <summary>
        /// 設定RegisterDataInfo及其子項目的Enable
        /// </summary>
        /// <param name="isEnable"></param>
        public void SetSelfAndChildrenItemEnable(bool isEnable)
        {
            // Disabling also deselects the row through the IsEnable setter.
            IsEnable = isEnable;
            if (!isEnable)
            {
                // When disabling, the fields are cleared directly, bypassing the setters. No
                // change notification is raised, _oldVar is not updated, and the variable's
                // Address is left unchanged.
                _globalVarWorkSheet = null;
                _variable = null;
            }
            // The children are processed recursively, depth first, with the same flag.
            if(SubRegisterDataInfoList?.Any() == true)
            {
                foreach (var var in SubRegisterDataInfoList)
                {
                    var.SetSelfAndChildrenItemEnable(isEnable);
                }
            }
        }
        /// <summary>
        /// 移除HwTagTable中的Variable，目前只有RegisterType = RegisterType.Union，要调整位址的时候使用
        /// </summary>
        [Obsolete]
        public void RemoveHwTagTableVariable()
        {
            // Only a sheet of type Dedicated_AIO found in this row's filtered list is processed;
            // otherwise the method does nothing.
            var globalVarWorkSheet = GlobalVarWorkSheetList?.FirstOrDefault(x => x.Type == GlobalVarSheetType.Dedicated_AIO);
            if (globalVarWorkSheet != null)
            {
                // 清空 Global Var 绑定

                if (globalVarWorkSheet.VariableWorkSheet?.Contains(_variable) == true)
                {
                    // At most one variable is removed: the current binding if that sheet holds it,
                    // otherwise the previous binding kept in _oldVar.
                    globalVarWorkSheet.RemoveVariable(_variable);
                    _variable = null;
                }
                else if (globalVarWorkSheet.VariableWorkSheet?.Contains(_oldVar) == true)
                {
                    globalVarWorkSheet.RemoveVariable(_oldVar);
                    _oldVar = null;
                }

                if (Type == REG_DATATYPE_Union16 || Type == REG_DATATYPE_Union32)
                {
                    // A Union type falls back to the first TypeList entry, or to null if TypeList
                    // is empty, through the full Type setter.
                    Type = TypeList.FirstOrDefault();
                }

                if (_globalVarWorkSheet == globalVarWorkSheet)
                {
                    // The setter also clears any variable still bound.
                    GlobalVarWorkSheet = null;
                }

                GlobalVarWorkSheetList.Remove(globalVarWorkSheet);
            }
        }

        /// <summary>
        /// 是否为系统分配的地址
        /// </summary>
        /// <param name="addr"></param>
        /// <returns></returns>
        public bool IsSystemAllocatedAddress(string addr)
        {
            // Both lookups must succeed before the manager is asked; if either fails, the method
            // returns false.
            if (_addressManager.TryGetAddressInfoInTag(addr, out AddressInfo addressInfo))
            {
                Addressing addressing = null;
                if (_addressManager.ValidateAddressFormatInTag(addr, out addressing))
                {
                    return _addressManager.IsSystemAllocateAddress(addressInfo, addressing);
                }
            }
            return false;
        }
        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// This method has two jobs. It binds a variable by name when nothing was bound before, and
        /// it keeps the bound variable's Address equal to the start of the register's range.
        /// </summary>
        private void ChangeAssignedVariable(Tag.Variable oldVariable, string newVariableName)
        {
            // For example, "Y2.0-Y2.7" gives "Y2.0". An address without a dash is used whole.
            string address = AllocatedAddress.Split('-').FirstOrDefault();
            // The lookup runs only for a non-empty name and when no variable was bound before.
            if (!string.IsNullOrEmpty(newVariableName) && oldVariable == null)
            {
                // A match needs the same name, and its DataType text must equal Type exactly, so
                // an array Type only matches a variable whose DataType prints the same array text.
                // Its address must equal the start address, be empty, or be system-allocated. The
                // first match in worksheet order wins.
                var newVariable = GlobalVarWorkSheetList.SelectMany(x => x.VariableWorkSheet).FirstOrDefault(x => x.Name == newVariableName && x.DataType.ToString() == Type.ToString()
                                       && (x.Address == address || string.IsNullOrEmpty(x.Address) || IsSystemAllocatedAddress(x.Address)));

                if (newVariable != null)
                {
                    // This re-enters the Variable setter, which writes the start address into the
                    // variable.
                    Variable = newVariable;
                }
            }

            // This covers a call from the VariableName setter, where an already bound variable's
            // address may no longer match the register's start address.
            if (Variable != oldVariable && Variable != null && Variable.Address != address)
            {
                Variable.Address = address;
            }
        }

        /// <summary>
        /// Keeps the filtered copy in step with the manager's list, applying the constructor's
        /// sheet-type filter.
        /// </summary>
        private void GlobalVarWorkSheetList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    {
                        if (e.NewItems != null)
                        {
                            // Matching sheets are appended at the end rather than at the source
                            // index, so after inserts the copy's order can differ from the
                            // manager's.
                            foreach (var obj in e.NewItems.OfType<GlobalVarWorkSheet>().Where(x => x.Type == GlobalVarSheetType.Normal_LocalVar || x.Type == GlobalVarSheetType.Global))
                            {
                                GlobalVarWorkSheetList.Add(obj);
                            }
                        }
                        break;
                    }
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    {
                        // Moves are ignored, so the copy keeps its own order.
                        break;
                    }
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    {
                        if (e.OldItems != null)
                        {
                            foreach (var obj in e.OldItems.OfType<GlobalVarWorkSheet>().Where(x => x.Type == GlobalVarSheetType.Normal_LocalVar || x.Type == GlobalVarSheetType.Global))
                            {
                                GlobalVarWorkSheetList.Remove(obj);
                            }
                        }
                        break;
                    }
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    {
                        // A replace is handled as a removal of the old items followed by an
                        // addition of the new ones.
                        GlobalVarWorkSheetList_CollectionChanged(sender, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Remove, e.OldItems));
                        GlobalVarWorkSheetList_CollectionChanged(sender, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, e.NewItems));
                        break;
                    }
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    {
                        // A reset empties the copy without re-reading the source. Worksheets then
                        // appear again only through later Add notifications, and the selected
                        // GlobalVarWorkSheet is not cleared.
                        GlobalVarWorkSheetList.Clear();
                        break;
                    }
            }
        }

        /// <summary>
        /// DisplayFormat不同需要进行不同转换
        /// </summary>
        /// <param name="displayBit"></param>
        /// <returns></returns>
        private BitSize SizeConverter(DisplayBit displayBit)
        {
            // DWORD maps to XL. WORD and every other DisplayBit member map to XW.
            switch (displayBit)
            {
                case DisplayBit.WORD:
                    return BitSize.XW;
                case DisplayBit.DWORD:
                    return BitSize.XL;
                default:
                    return BitSize.XW;
            }
        }

        /// <summary>
        /// Rebuilds the format choices for a type string and selects a default format. CanSetValue
        /// stays true only for REAL, DWORD, WORD and BOOL.
        /// </summary>
        private void SetDisplayFormatList(string type)
        {
            // The same collection instance is reused: it is cleared and refilled, never replaced
            // here.
            _displayFormatList?.Clear();
            CanSetValue = true;
            switch (type)
            {
                case REG_DATATYPE_REAL:
                    {
                        foreach (var item in _displayFormatList_REAL)
                        {
                            _displayFormatList.Add(new EnumToMultiLanguage<DisplayFormat>(item));
                        }
                        // DisplayFormat is set before the wrapper, so SetValue is converted first.
                        // The MultiLanguage setter then assigns the same format again, which the
                        // inequality check turns into a no-op.
                        DisplayFormat = DisplayFormat.GeneralFloating;
                        MultiLanguage_DisplayFormat = _displayFormatList.First(x => x.Value == DisplayFormat);
                        break;
                    }
                case REG_DATATYPE_DWORD:
                    {
                        foreach (var item in _displayFormatList_DWORD)
                        {
                            _displayFormatList.Add(new EnumToMultiLanguage<DisplayFormat>(item));
                        }
                        DisplayFormat = DisplayFormat.Decimal;
                        MultiLanguage_DisplayFormat = _displayFormatList.First(x => x.Value == DisplayFormat);
                        break;
                    }
                case REG_DATATYPE_WORD:
                    {
                        foreach (var item in _displayFormatList_WORD)
                        {
                            _displayFormatList.Add(new EnumToMultiLanguage<DisplayFormat>(item));
                        }
                        DisplayFormat = DisplayFormat.Decimal;
                        MultiLanguage_DisplayFormat = DisplayFormatList.First(x => x.Value == DisplayFormat);
                        break;
                    }
                case REG_DATATYPE_BOOL:
                    {
                        _displayFormatList.Add(new EnumToMultiLanguage<DisplayFormat>(DisplayFormat.Bit));
                        DisplayFormat = DisplayFormat.Bit;
                        MultiLanguage_DisplayFormat = DisplayFormatList.First(x => x.Value == DisplayFormat.Bit);
                        break;
                    }
                default:
                    {
                        // Any other type string, such as an array, Union16, Union32 or LREAL,
                        // offers only Bit and disables setting a value.
                        CanSetValue = false;
                        _displayFormatList.Add(new EnumToMultiLanguage<DisplayFormat>(DisplayFormat.Bit));
                        DisplayFormat = DisplayFormat.Bit;
                        MultiLanguage_DisplayFormat = _displayFormatList.First(x => x.Value == DisplayFormat);
                        break;
                    }
            }
            // These notifications are raised explicitly because the list was refilled in place
            // rather than replaced.
            RaisePropertyChanged(nameof(DisplayFormatList));
            RaisePropertyChanged(nameof(MultiLanguage_DisplayFormat));
        }

        /// <summary>
        /// Rebuilds the type strings for the current data type and length, and assigns Type through
        /// its full setter on each step. For example, a REAL of length 2 offers "ARRAY [0..1] OF
        /// WORD", "DWORD" and "REAL", plus Union32 on Union registers, and ends with Type "REAL".
        /// </summary>
        private void RefreshRegisterType()
        {
            TypeList.Clear();

            // Length 1 offers just the data type name, plus Union16 for a WORD on a Union
            // register.
            if (_length == 1)
            {
                Type = _dataType.ToString();
                TypeList.Add(Type);
                if (_dataType == DataType.WORD && RegisterType == RegisterType.Union)
                {
                    TypeList.Add(REG_DATATYPE_Union16);
                }
            }
            else if (_dataType == DataType.REAL)
            {
                // The REAL branch catches every length other than 1, including 0. Each
                // intermediate assignment runs the Type setter, with display formats and X/Y
                // address rewriting, before Type settles on REAL.
                Type = "ARRAY [0.." + (Length - 1).ToString() + "] OF " + DataType.WORD;
                TypeList.Add(Type);
                Type = DataType.DWORD.ToString();
                TypeList.Add(Type);
                Type = _dataType.ToString();
                TypeList.Add(Type);
                if (RegisterType == RegisterType.Union)
                {
                    TypeList.Add(REG_DATATYPE_Union32);
                }
            }
            else if (_length > 1)
            {
                // For example, Length 4 with WORD gives "ARRAY [0..3] OF WORD".
                Type = "ARRAY [0.." + (Length - 1).ToString() + "] OF " + _dataType.ToString();
                TypeList.Add(Type);

                // Two WORDs are also offered as one DWORD, and as Union32 on a Union register.
                if (_length == 2 && _dataType == DataType.WORD)
                {
                    TypeList.Add(DataType.DWORD.ToString());

                    if (RegisterType == RegisterType.Union)
                    {
                        TypeList.Add(REG_DATATYPE_Union32);
                    }
                }
                else if (_length == 16 && _dataType == DataType.BOOL)
                {
                    // Sixteen BOOLs are also offered as one WORD. Choosing it collapses an X/Y
                    // range address to its word part.
                    TypeList.Add(DataType.WORD.ToString());
                }
            }
        }
        #endregion Private Methods

        #region Private Fields
        /// <summary>
        /// 可用显示格式列表_DOWORD
        /// </summary>
        private static readonly IList<DisplayFormat> _displayFormatList_DWORD = new List<DisplayFormat>
        {
            DisplayFormat.Decimal,
            DisplayFormat.UnsignDecimal,
            DisplayFormat.OCT,
            DisplayFormat.Hexadecimal,
            DisplayFormat.GeneralFloating,
            DisplayFormat.ScientificFloating,
            DisplayFormat.ASCII,
        };
        /// <summary>
        /// 可用显示格式列表_REAL
        /// </summary>
        private static readonly IList<DisplayFormat> _displayFormatList_REAL = new List<DisplayFormat>
        {
            DisplayFormat.GeneralFloating,
            DisplayFormat.ScientificFloating,
            DisplayFormat.Bit,
        };
        /// <summary>
        /// 可用显示格式列表_WORD
        /// </summary>
        private static readonly IList<DisplayFormat> _displayFormatList_WORD = new List<DisplayFormat>
        {
            DisplayFormat.Decimal,
            DisplayFormat.UnsignDecimal,
            DisplayFormat.OCT,
            DisplayFormat.Hexadecimal,
            DisplayFormat.ASCII,
        };
        private GlobalVarManager _globalVariableManager;
        private GlobalVarWorkSheet _globalVarWorkSheet;
        private AddressManager _addressManager;
        /// <summary>
        /// A single address such as "X0.3", or a range "start-end"; the text before the dash is
        /// treated as the register's start address.
        /// </summary>
        private string _allocatedAddress;
        private bool _canBeForced;
        private bool _canSetValue;
        private bool _canUseVariable;
        private string _currentValue;
        private DataType _dataType;
        private int _decimalPlace;
        private string _description;
        private DisplayFormat _displayFormat;
        private string _englishDescription;
        /// <summary>
        /// This collection is refilled by SetDisplayFormatList and set to null only by OnDispose.
        /// </summary>
        private ObservableCollection<EnumToMultiLanguage<DisplayFormat>> _displayFormatList = new ObservableCollection<EnumToMultiLanguage<DisplayFormat>>();
        /// <summary>
        /// -1 until a sort position is assigned.
        /// </summary>
        private int _displayIndex = -1;
        /// <summary>
        /// Rows start enabled, so they can be selected right after construction.
        /// </summary>
        private bool _isEnabled = true;
        private bool _isGlobalVarWorkSheetExisted = false;
        /// <summary>
        /// Starts at 1, but TypeList stays empty until DataType or Length is assigned and
        /// RefreshRegisterType runs.
        /// </summary>
        private int _length = 1;
        private string _imagePath;
        private bool _isForced;
        private bool _isSelected;
        private EnumToMultiLanguage<DisplayFormat> _multiLanguage_DisplayFormat;
        /// <summary>
        /// Format in effect before the latest DisplayFormat change; it is the source format when
        /// SetValue is converted.
        /// </summary>
        private DisplayFormat _oldDisplayFormat;
        /// <summary>
        /// The binding replaced by the latest Variable change. OnDispose clears it, and so does
        /// RemoveHwTagTableVariable after removing that variable.
        /// </summary>
        private Tag.Variable _oldVar;
        private string _setValue;
        private string _type;
        private Tag.Variable _variable;
        private string _variableName;
        /// <summary>
        /// Bits per word for X/Y range addresses, fixed by the constructor.
        /// </summary>
        private int _bitOfLength_RegXY;
        private bool _isDisposed = false;
        #endregion Private Fields
    }
}
