/*
 * Wraps one Variable as an editable row of a variable table. Each cell edit is checked and then
 * recorded on the UndoableActionManager, or written straight onto the Variable when no manager is
 * set. The constructor picks the allowed type list for the worksheet kind and scope. It seeds the
 * scope and qualifier check flags from the Variable, works out whether address and initial value
 * may be edited, and subscribes to the Variable's property and qualifier events. Those handlers
 * re-raise this model's property names and rerun the enable rules, so changes made by undo, redo
 * or other code reach the row. CreateNodeList builds a tree of child VariableModel rows for array
 * elements and for struct, union or function-block members, each sharing this row's managers.
 * Dispose drops the subscriptions this instance made.
 */
using PelreLin.DIAStudio.Programming.UI.Utility.Device;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Specialized;
using System.Text;
using System.ComponentModel;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.VariableTable.Undo;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using System.Windows;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Undo;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using Caliburn.Micro;
using PelreLin.DranoVel.UIFramework.Modules.Option.Interface;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.UI.Utility.Option;

namespace PelreLin.DranoVel.VariableTable
{
    /// <summary>
    /// Row view model for one variable; it holds event subscriptions on the Variable and on the
    /// language manager until Dispose is called, so each instance, child rows included, needs
    /// disposing when dropped.
    /// </summary>
    public class VariableModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// 如果為Null則顯示「AUTO」，否則Empty或Null視為""
        /// </summary>
        private readonly string STR_Auto = "    AUTO";
        /// <summary>
        /// Used by the Type setter to match the name STEP regardless of case.
        /// </summary>
        private readonly StringComparison ignoreCase = StringComparison.InvariantCultureIgnoreCase;

        /// <summary>
        /// Device options consulted throughout: which type lists apply, whether arrays of function
        /// blocks, REF_TO, duplicate addresses or member expansion are supported, and the tooltip
        /// length budget.
        /// </summary>
        private IVariableOptionManager variableOptionManager;
        /// <summary>
        /// The wrapped row data. Edits land here either directly or through undoable actions, and
        /// its PropertyChanged and VariableQualifiers events drive this model back.
        /// </summary>
        private Variable variable;
        private ObservableCollection<BaseType> baseTypeList;
        private ObservableCollection<BaseType> arrayBaseTypeList;
        private ObservableCollection<VarScope> varScopeList;
        private VarTypeParser varTypeParser;
        private VarWorkSheet currentVarWorkSheet;
        private VarTypeChecker varTypeChecker;
        private AddressManager addressManager;
        private DutManager dutManager;
        private PouManager pouManager;
        /// <summary>
        /// Parameterless refresh queued on the dispatcher after the Variable's Address changes.
        /// </summary>
        private RefreshAddress refreshAddressFunction;
        private DeviceInfoObject deviceInfoObject;
        /// <summary>
        /// Index-based refresh called with this row's position in variables after the data type
        /// changes.
        /// </summary>
        private Action<int> refreshAddress;
        /// <summary>
        /// The table's row list, shared with child rows; it is used only to find this row's index
        /// for refreshAddress, and a child that is not in it gets index -1 and no refresh.
        /// </summary>
        private ObservableCollection<VariableModel> variables;
        /// <summary>
        /// Scope flags, one per VarScope value. DefaultVarScope seeds at most one of them from the
        /// Variable, and SetVarClassString takes the first true flag in declaration order.
        /// </summary>
        private bool varIsChecked = false;
        private bool varInputIsChecked = false;
        private bool varOutputIsChecked = false;
        private bool varInOutIsChecked = false;
        private bool varExternalIsChecked = false;
        private bool varTempIsChecked = false;
        /// <summary>
        /// Qualifier flags mirrored from Variable.VariableQualifiers by DefaultVarScope and
        /// VariableQualifiers_CollectionChanged, and pushed back by SetVarQualifierString.
        /// </summary>
        private bool retainIsChecked = false;
        private bool staticIsChecked = false;
        private bool constantIsChecked = false;
        /// <summary>
        /// True when the table belongs to an SFC program; CheckBaseTypeList then offers the SFC
        /// type list to variables without RETAIN.
        /// </summary>
        private bool isSFC = false;
        private bool isFB;
        private bool isFunction;
        /// <summary>
        /// When true, the Address setter skips the already-used message box and the revert that
        /// goes with it.
        /// </summary>
        private bool isAddSymbol = false;
        /// <summary>
        /// Empty means no explicit choice; the getters of SelectedEnumInitialValue and
        /// SelectedBoolInitialValue then fall back to DefaultInitialValue.
        /// </summary>
        private string selectedEnumInitialValue = string.Empty;
        private string selectedBoolInitialValue = string.Empty;
        private string selectedComment = string.Empty;
        private ProgrammingProject project;
        /// <summary>
        /// Child rows built by CreateNodeList; each owns its own event subscriptions.
        /// </summary>
        private ObservableCollection<VariableModel> childItems = new ObservableCollection<VariableModel>();
        private ObservableCollection<string> enumInitialValueList = new ObservableCollection<string>();
        /// <summary>
        /// The leading empty entry lets the bool initial value be left unset.
        /// </summary>
        private ObservableCollection<string> boolInitialValueList = new ObservableCollection<string>() { string.Empty, "FALSE", "TRUE" };
        private string defaultInitialValue = string.Empty;
        private string labelCmt = string.Empty;
        private string labelSubCmt = string.Empty;
        /// <summary>
        /// Checkable flags for the scope options; the option that was just checked gets false and
        /// the other five get true.
        /// </summary>
        private bool varIsCheckable = true;
        private bool varInputIsCheckable = true;
        private bool varOutputIsCheckable = true;
        private bool varInOutIsCheckable = true;
        private bool varExternalIsCheckable = true;
        private bool varTempIsCheckable = true;
        /// <summary>
        /// Backing value for AddressIsEnabled; the getter can still return false for STEP variables
        /// with no address.
        /// </summary>
        private bool addressIsEnabled = true;
        private bool initialValueIsEnabled = true;
        /// <summary>
        /// String form of BaseTypeList; the same instance is cleared and refilled by
        /// CheckBaseTypeList, so bound lists keep their reference.
        /// </summary>
        private ObservableCollection<string> typeList = new ObservableCollection<string>();
        private VarNameChecker varNameChecker;
        private VarAddressManager varAddressManager;
        private VarSubCmtManager varSubCmtManager;
        private KeyWordManager keyWordManager;

        /// <summary>
        /// 建構
        /// </summary>
        /// <param name="variable">Variable物件</param>
        public VariableModel(Variable variable, IVariableOptionManager variableOptionManager, ObservableCollection<VarScope> varScopeList, bool isSFC, ObservableCollection<BaseType> arrayBaseTypeList, bool isFB, bool isFunction,
                             VarWorkSheet currentVarWorkSheet, VarTypeChecker varTypeChecker, AddressManager addressManager, Func<string, bool> checkNameDuplicated, RefreshAddress RefreshAddressFunction, DeviceInfoObject deviceInfoObject,
                             ProgrammingProject project, VarTypeParser varTypeParser, VarNameChecker varNameChecker, Action<int> RefreshAddress, ObservableCollection<VariableModel> variables, VarAddressManager varAddressManager, VarSubCmtManager varSubCmtManager, KeyWordManager keyWordManager)
        {
            // The fields read by CheckBaseTypeList (variable, option manager, isSFC, isFB,
            // isFunction, worksheet) are assigned before it runs at the end of this first group.
            this.refreshAddressFunction = RefreshAddressFunction;
            this.deviceInfoObject = deviceInfoObject;
            this.refreshAddress = RefreshAddress;
            this.variables = variables;
            this.variable = variable;
            this.CheckNameDuplicated = checkNameDuplicated;
            this.varTypeChecker = varTypeChecker;
            this.addressManager = addressManager;
            // project is dereferenced here, so a null project fails construction.
            this.dutManager = project.DutManager;
            this.pouManager = project.PouManager;
            this.variableOptionManager = variableOptionManager;
            this.isSFC = isSFC;
            this.IsFB = isFB;
            this.IsFunction = isFunction;
            this.currentVarWorkSheet = currentVarWorkSheet;
            // Runs while OpenAddSymbolViewFromFB is still false, so the timer/counter filter for
            // add-symbol views applies only after a later UpdateBaseTypeList call.
            this.CheckBaseTypeList();

            this.ArrayBaseTypeList = arrayBaseTypeList;
            this.varScopeList = varScopeList;
            this.project = project;
            this.varTypeParser = varTypeParser;
            this.varNameChecker = varNameChecker;
            this.varAddressManager = varAddressManager;
            this.varSubCmtManager = varSubCmtManager;
            this.keyWordManager = keyWordManager;

            // Seeds the check flags before ChangedAddress, which reads RetainIsChecked and
            // ConstantIsChecked when deciding whether address and initial value are editable.
            this.DefaultVarScope();
            // Needs project, pouManager and the option manager set; it may clear the Variable's
            // Address or InitialValue.
            this.ChangedAddress(this.variable.DataType);

            // Subscribed only after the initial setup, so the writes made by ChangedAddress above
            // do not re-enter Variable_PropertyChanged or clear undo history.
            this.variable.PropertyChanged += Variable_PropertyChanged;
            this.variable.VariableQualifiers.CollectionChanged += VariableQualifiers_CollectionChanged;
            UIFrameworkManager.LanguageManager.LanguageChanged += this.LanguageManager_LanguageChanged;
        }
        /// <summary>
        /// Undo/Redo管理物件
        /// </summary>
        public UndoableActionManager UndoableActionManager { get; set; }
        /// <summary>
        /// 檢查名稱是否重複
        /// </summary>
        public Func<string, bool> CheckNameDuplicated { get; set; }

        /// <summary>
        /// 是否顯示設定變數來源型態的按鈕, 作用為呼叫變數來源型態設定模組介面, 目前開放Sxx Worksheet中EIP類型連結符號加入之EIP變數使用
        /// </summary>
        public bool IsDataTypeButtonVisible
        {
            // Visible unless the sheet is read-only, or unless the device is on the CODESYS
            // platform, the sheet is an EIP global sheet and the variable is an alias (non-empty
            // AliasFor); a null sheet counts as visible.
            get
            {
                bool isVisible = true;
                if (CurrentVarWorkSheet == null)
                {
                    isVisible = true;
                }
                else if (CurrentVarWorkSheet.IsReadOnly == true)
                {
                    isVisible = false;
                }
                else if (ImportSearchTagManager != null)
                {
                    // The platform check needs ImportSearchTagManager; when it is null the alias
                    // rule is skipped entirely.
                    if (DeviceOption.GetFwPlatform(ImportSearchTagManager.ProductType, ImportSearchTagManager.ProductSeries) == DeviceOption.E_FW_PLATFORM.CODESYS && CurrentVarWorkSheet is EipGlobalVarWorkSheet)
                    {
                        if (!string.IsNullOrEmpty(this.Variable.AliasFor))
                        {
                            isVisible = false;
                        }
                    }
                }
                return isVisible;
            }
        }

        /// <summary>
        /// Checks run in order: the CODESYS EIP alias case hides the button; with ArraySupportFb
        /// the result is AddressIsEnabled alone; otherwise a STEP variable with an empty address is
        /// hidden, and the rest need both IsIspAddress and AddressIsEnabled.
        /// </summary>
        public bool IsAddressButtonVisible
        {
            get
            {
                if (ImportSearchTagManager != null)
                {
                    if (DeviceOption.GetFwPlatform(ImportSearchTagManager.ProductType, ImportSearchTagManager.ProductSeries) == DeviceOption.E_FW_PLATFORM.CODESYS && CurrentVarWorkSheet is EipGlobalVarWorkSheet)
                    {
                        if (!string.IsNullOrEmpty(this.Variable.AliasFor))
                        {
                            return false;
                        }
                    }
                }

                if (this.variableOptionManager.ArraySupportFb)
                {
                    return this.AddressIsEnabled;
                }

                // Address here is the getter's text, which is empty for system-allocated
                // addresses, so such a STEP variable is hidden too.
                if (string.Equals(this.Type, "STEP", StringComparison.InvariantCultureIgnoreCase) && this.Address.Length == 0)
                {
                    return false;
                }
                return (this.variableOptionManager.IsIspAddress && this.AddressIsEnabled);
            }
        }

        public bool IsNotEipCanOpenWorkSheet
        {
            get { return !(this.currentVarWorkSheet is EipGlobalVarWorkSheet) && !(this.currentVarWorkSheet is CanOpenGlobalVarWorkSheet); }
        }

        public bool IsNotEcatWorkSheet
        {
            get { return !(this.currentVarWorkSheet is EtherCATGlobalVarWorkSheet); }
        }

        public bool IsNotOpcuaWorkSheet
        {
            get { return !(this.currentVarWorkSheet is OpcuaGlobalVarWorkSheet); }
        }

        public bool IsNotEcamGlobalVarWorksheet
        {
            get { return !(this.currentVarWorkSheet is EcamGlobalVarWorksheet); }
        }

        /// <summary>
        /// Alias variables on CODESYS EIP sheets are hidden first. Arrays of derived types are
        /// decided next, bypassing InitialValueIsEnabled. All other types need a sheet that is not
        /// EIP, CANopen, EtherCAT or OPC UA, and the InitialValueIsEnabled flag.
        /// </summary>
        public bool IsInitialValueButtonVisible
        {
            get
            {
                bool isForFw2 = false;
                if (ImportSearchTagManager != null)
                {
                    isForFw2 = DeviceOption.GetFwPlatform(ImportSearchTagManager.ProductType, ImportSearchTagManager.ProductSeries) == DeviceOption.E_FW_PLATFORM.CODESYS;
                    if (isForFw2 && CurrentVarWorkSheet is EipGlobalVarWorkSheet)
                    {
                        if (!string.IsNullOrEmpty(this.Variable.AliasFor))
                        {
                            return false;
                        }
                    }
                }

                {
                    ArrayType arrayType = this.Variable.DataType as ArrayType;
                    if (arrayType != null)
                    {
                        DerivedType derivedType = (arrayType.BaseType as DerivedType);
                        if (derivedType != null)
                        {
                            // On the CODESYS platform, an array of a derived type on an ECAM
                            // global sheet always shows the button.
                            if (isForFw2 && !IsNotEcamGlobalVarWorksheet)
                                return true;

                            // Arrays of structs or unions get no button here; with a null project
                            // neither test is true, so the button shows.
                            return !(project?.IsStructDefined(derivedType.Name) == true
                                    || project?.IsUnionDefined(derivedType.Name) == true);
                        }
                    }
                }

                return this.IsNotEipCanOpenWorkSheet &&
                       this.IsNotEcatWorkSheet &&
                       this.IsNotOpcuaWorkSheet &&
                       this.InitialValueIsEnabled;
            }
        }

        /// <summary>
        /// Requires the option for member expansion and a worksheet that is both present and not
        /// read-only; a null sheet is treated as read-only. Then only plain struct or union types,
        /// or one-dimensional arrays whose base is elementary or a struct or union, qualify.
        /// </summary>
        public bool IsExpMemButtonVisible
        {
            get
            {
                bool isShow = false;
                var dataType = this.variable.DataType;
                if (!this.variableOptionManager.CanExpandVarMember)
                {
                    return false;
                }
                //1. 變數權限為唯讀(ex.系統表預設)
                if (!(currentVarWorkSheet?.IsReadOnly ?? true))
                {
                    //2. 變數為FB陣列         要依權限
                    ArrayType arrayType = dataType as ArrayType;
                    if (arrayType != null)
                    {
                        //2.1. 維度值為1
                        if (arrayType.DimensionList.Count == 1)
                        {
                            //2.2. 基礎型態為ElementaryType
                            if (arrayType.BaseType is ElementaryType)
                            {
                                isShow = true;
                            }
                            else
                            {
                                DerivedType baseDerivedType = arrayType.BaseType as DerivedType;
                                if (baseDerivedType != null && (this.project.IsStructDefined(baseDerivedType.Name) || this.project.IsUnionDefined(baseDerivedType.Name)))
                                {
                                    isShow = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        DerivedType derivedType = dataType as DerivedType;
                        if (derivedType != null)
                        {
                            if (this.project.IsStructDefined(derivedType.Name) || this.project.IsUnionDefined(derivedType.Name))
                            {
                                isShow = true;
                            }
                        }
                    }
                }
                return isShow;
            }
        }

        /// <summary>
        /// Property - CurrentVarWorkSheet
        /// </summary>
        public VarWorkSheet CurrentVarWorkSheet
        {
            get { return currentVarWorkSheet; }
            // The type lists depend on the sheet kind, so a new sheet reruns CheckBaseTypeList; no
            // PropertyChanged is raised for this property.
            set
            {
                if (currentVarWorkSheet != value)
                {
                    currentVarWorkSheet = value;
                    CheckBaseTypeList();
                }
            }
        }
        /// <summary>
        /// Property - Variable
        /// </summary>
        public Variable Variable
        {
            get { return this.variable; }
            // Swaps the reference only and raises no change notification.
            set
            {
                if (this.variable != value)
                {
                    this.variable = value;
                }
            }
        }
        /// <summary>
        /// Property - DefaultInitialValue
        /// </summary>
        public string DefaultInitialValue
        {
            get { return this.defaultInitialValue; }
            set
            {
                // Null is stored as an empty string so the fallback getters below never return
                // null.
                if (value == null)
                {
                    value = string.Empty;
                }

                this.SetProperty(ref this.defaultInitialValue, value, () => this.DefaultInitialValue);
                // With no enum values loaded the selection is cleared; otherwise it follows the
                // default so SelectedEnumInitialValue shows the same text.
                if (this.enumInitialValueList.Count() == 0)
                {
                    this.selectedEnumInitialValue = string.Empty;
                }
                else
                {
                    this.selectedEnumInitialValue = value;
                }

                this.RaisePropertyChanged("SelectedEnumInitialValue");
            }
        }
        /// <summary>
        /// Property - SelectedEnumInitialValue
        /// </summary>
        public string SelectedEnumInitialValue
        {
            get
            {
                if (string.IsNullOrEmpty(this.selectedEnumInitialValue))
                {
                    // An empty selection falls back to the default, so after ChangedAddress
                    // selects the empty first entry both read as empty.
                    return this.DefaultInitialValue;
                }

                return this.selectedEnumInitialValue;
            }
            set
            {
                // Null is ignored. The default is overwritten through the field, so no
                // DefaultInitialValue notification is raised, and the bool selection shares this
                // default.
                if (value != null)
                {
                    this.defaultInitialValue = value;
                    this.SetProperty(ref this.selectedEnumInitialValue, value, () => this.SelectedEnumInitialValue);
                }
            }
        }
        /// <summary>
        /// Property - EnumInitialValueList
        /// </summary>
        public ObservableCollection<string> EnumInitialValueList
        {
            get { return this.enumInitialValueList; }
            set
            {
                this.SetProperty(ref this.enumInitialValueList, value, () => this.EnumInitialValueList);
            }
        }
        /// <summary>
        /// Property - SelectedBoolInitialValue
        /// </summary>
        public string SelectedBoolInitialValue
        {
            get
            {
                // Same fallback as the enum selection: empty selection returns
                // DefaultInitialValue.
                if (string.IsNullOrEmpty(this.selectedBoolInitialValue))
                {
                    return this.DefaultInitialValue;
                }

                return this.selectedBoolInitialValue;
            }
            set
            {
                // Null is ignored; like the enum setter, it writes the shared default field
                // without a notification for DefaultInitialValue.
                if (value != null)
                {
                    this.defaultInitialValue = value;
                    this.SetProperty(ref this.selectedBoolInitialValue, value, () => this.SelectedBoolInitialValue);
                }
            }
        }
        /// <summary>
        /// Property - BoolInitialValueList
        /// </summary>
        public ObservableCollection<string> BoolInitialValueList
        {
            get { return this.boolInitialValueList; }
            set
            {
                this.SetProperty(ref this.boolInitialValueList, value, () => this.BoolInitialValueList);
            }
        }

        /// <summary>
        /// 註解Comment
        /// </summary>
        public string SelectedComment
        {
            get
            {
                // A null stored comment is reported as an empty string.
                if (string.IsNullOrEmpty(this.selectedComment))
                {
                    return string.Empty;
                }
                return this.selectedComment;
            }
            set
            {
                this.SetProperty(ref this.selectedComment, value, () => this.SelectedComment);
            }
        }

        /// <summary>
        /// Property - BaseTypeList
        /// </summary>
        public ObservableCollection<BaseType> BaseTypeList
        {
            get { return this.baseTypeList; }
            // Set only from CheckBaseTypeList and subclasses; TypeList is rebuilt from it in that
            // same method.
            protected set
            {
                this.SetProperty(ref this.baseTypeList, value, () => this.BaseTypeList);
            }
        }

        /// <summary>
        /// 型態的字串列表
        /// </summary>
        public ObservableCollection<string> TypeList
        {
            get { return this.typeList; }
        }

        /// <summary>
        /// Property - Name
        /// </summary>
        public string Name
        {
            // The value is dropped silently, with no notification, when any check below fails:
            // name format, a name that parses as a device address, the duplicate-zeros rule, a
            // keyword, or a clash with a method, transition or enum name of the current POU or
            // project.
            get { return this.variable.Name; }
            set
            {
                //Validate Name
                string errorMsg = ValidationNameHelper.GetNameError(value, 42);
                // The POU lookup uses the current sheet's name, so the sheet must be set; pou
                // stays null for global sheets and is passed on as null to the method-name check.
                POU pou;
                this.project.PouManager.TryGetPouByName(this.currentVarWorkSheet.Name, out pou);

                if (!string.IsNullOrEmpty(errorMsg))
                {
                    return;
                }
                else if (this.project?.AddressManager?.IsValidAddress(value) == true)
                {
                    return;
                }
                else if (varNameChecker.IsInvalidDupZerosName(this.variableOptionManager.NeedCheckDupZerosAsName, value))
                {
                    return;
                }
                else if (!keyWordManager.IsValidObjectName(value))
                {
                    return;
                }
                else if (varNameChecker.IsVarNameEqualMethodName(pou, value))
                {
                    return;
                }
                else if (varNameChecker.IsVarNameEqualTransitionName(value))
                {
                    return;
                }
                else if (varNameChecker.IsVarNameEqualEnumName(value))
                {
                    return;
                }

                // Cached variable addresses are dropped before any rename, since they are keyed by
                // variable names.
                varAddressManager?.CleanVarAddrCache();
                // A new name that differs ignoring case goes through the duplicate check and the
                // refactoring-rename flow. For example, if "Motor" is taken, typing "motor" on
                // another row becomes "motor_1" or the next free suffix.
                if (value != null && !this.variable.Name.EqualsIgnoreCase(value))
                {
                    if (CheckNameDuplicated(value))
                    {
                        SetVariableName(this.GetDefaultVarName(value));
                    }
                    else
                    {
                        SetVariableName(value);
                    }
                }
                else if (this.variable.Name != value)
                {
                    if (this.UndoableActionManager != null)
                    {
                        this.UndoableActionManager.RecordAction(new SetNameUndoableAction(() => this.FocusView, this.variable, value) { VarSubCmtManager = varSubCmtManager });
                    }
                    else
                    {
                        this.variable.Name = value;
                    }
                }

                // Raised even when nothing changed, so a rejected or reverted rename makes
                // listeners read the current name back.
                this.RaisePropertyChanged("Name");
            }
        }

        public string AliasFor
        {
            get
            {
                return this.variable.AliasFor;
            }
        }

        public string BaseTag
        {
            get
            {
                return this.variable.BaseTag;
            }
        }

        /// <summary>
        /// Property - Address
        /// </summary>
        public string Address
        {
            // Reading never changes the Variable. An address that is not editable in the table, or
            // that the address manager reports as system-allocated, reads as empty, and anything
            // else reads as upper-case.
            get
            {
                AddressInfo addresInfo;
                // Both the tag lookup and the format validation must succeed before the editable
                // or system-allocated test is applied; unparsable text falls through and is shown
                // as typed, upper-cased.
                if (this.addressManager.TryGetAddressInfoInTag(this.variable.Address, out addresInfo))
                {
                    Addressing addressingInfo = null;

                    if (addressManager.ValidateAddressFormatInTag(variable.Address, out addressingInfo))
                    {
                        if (!addresInfo.VarTableEditAvailable
                            || this.addressManager.IsSystemAllocateAddress(addresInfo, addressingInfo))
                        {
                            return string.Empty;
                        }
                    }
                }

                // Reading the address returns the upper-cased text without changing the variable.
                // System-allocated or non-editable addresses are returned as empty while the
                // stored value stays.
                return this.variable.Address.ToUpper();
            }
            set
            {
                // The comparison is case-sensitive against the stored text. If the stored value is
                // "D100" and the user types "d100", it gets past this test, is upper-cased to
                // "D100", matches below, and nothing is recorded.
                if (this.variable.Address != value)
                {
                    // Stored upper-cased, as the getter shows it, through the undoable action below.
                    string newAddress = value?.ToUpper();
                    varAddressManager?.CleanVarAddrCache();
                    // Null or empty input means clearing the address.
                    if (string.IsNullOrEmpty(newAddress))
                    {
                        newAddress = string.Empty;
                    }
                    else
                    {
                        AddressInfo addresInfo;
                        if (this.addressManager.TryGetAddressInfoInTag(newAddress, out addresInfo))
                        {
                            Addressing addressingInfo = null;

                            if (addressManager.ValidateAddressFormatInTag(newAddress, out addressingInfo))
                            {
                                // Entering an address the table may not edit, or one that is
                                // system-allocated, is turned into clearing the address, not kept
                                // as typed.
                                if (!addresInfo.VarTableEditAvailable
                                    || this.addressManager.IsSystemAllocateAddress(addresInfo, addressingInfo))
                                {
                                    newAddress = string.Empty;
                                }
                                else if (this.CheckIsAddressUsedByAnyWorksheet(value, this.variable) && !isAddSymbol)
                                {
                                    // Need show msg "Address already used"
                                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_DEVICE_ADDRESS_ALREADY_USED"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Hand);
                                    newAddress = this.variable.Address;
                                }
                            }
                        }
                    }

                    if (variable.Address != newAddress)
                    {
                        if (this.UndoableActionManager != null)
                        {
                            // The row's index in its worksheet is captured at the time of the edit
                            // and handed to the undoable action together with the index refresh
                            // callback.
                            int index = this.currentVarWorkSheet.VariableWorkSheet.IndexOf(this.variable);
                            this.UndoableActionManager.RecordAction(new SetAddressUndoableAction(
                                refreshAddress, () => this.FocusView, this.variable, newAddress, index));
                        }
                        else
                        {
                            this.variable.Address = newAddress;
                        }

                        this.RaisePropertyChanged("Address");
                    }
                }
                // Raised in every case, even when the address was unchanged or rejected.
                this.RaisePropertyChanged("IsAddressButtonVisible");
            }
        }

        /// <summary>
        /// Returns false without asking the project when the option allows duplicate addresses;
        /// otherwise the project decides whether any worksheet already uses the address.
        /// </summary>
        public bool CheckIsAddressUsedByAnyWorksheet(string address, Variable selfVariable)
        {
            bool isUsed = false;

            if (!this.variableOptionManager.CanKeyInDuplicateAddress)
            {
                if (project.CheckIsAddressUsedByAnyWorksheet(address, this.variable))
                {
                    isUsed = true;
                }
            }

            return isUsed;
        }

        /// <summary>
        /// 初始值toolip，因為要有escape字，所以先轉成string
        /// </summary>
        public string InitialValueToolTip
        {
            get
            {
                // The initial value is turned into text first so escape characters show in the
                // tooltip as written.
                string result = this.InitialValue.ToString() ?? string.Empty;
                GlobalVarWorkSheet nowGlobalVarWorkSheet = this.currentVarWorkSheet as GlobalVarWorkSheet;
                // Only on ECAM global sheets, and only for arrays of a derived type, is the text
                // reformatted through EcamInitialValueFormat.
                if (nowGlobalVarWorkSheet != null && nowGlobalVarWorkSheet.Type == GlobalVarSheetType.Ecam)
                {
                    ArrayType dataType = this.variable.DataType as ArrayType;
                    if (dataType != null && dataType.BaseType is DerivedType)
                    {
                        EcamInitialValueFormat.TryGetFormatText(result, out result);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Property - InitialValue
        /// </summary>
        public BaseInitialValue InitialValue
        {
            get
            {
                return this.variable.InitialValue;
            }
            set
            {
                // Edits are ignored silently while the device is online.
                if (deviceInfoObject?.IsOnline ?? false)
                    return;
                BaseInitialValue addValue;
                // Null is replaced by an empty SimpleValue, so clearing a cell stores an empty
                // value and not null.
                if (value == null)
                {
                    addValue = new SimpleValue();
                }
                else
                {
                    addValue = value;
                }

                bool isHaveAnyChanged = false;
                // For string types a different text counts as a change at once. Any other case,
                // including a string whose text matches, falls to the Equals comparison below.
                if ((variable.DataType is StringType) && !variable.InitialValue.ToString().Equals(addValue.ToString()))
                {
                    isHaveAnyChanged = true;
                }
                else if (this.variable.InitialValue == null || this.variable.InitialValue.Equals(addValue) == false)
                {
                    isHaveAnyChanged = true;
                }

                // Notifications are raised only when a change was found and recorded or written.
                if (isHaveAnyChanged)
                {
                    if (this.UndoableActionManager != null)
                    {
                        this.UndoableActionManager.RecordAction(new SetInitialValueUndoableAction(
                            () => this.FocusView, this.variable, addValue));
                    }
                    else
                    {
                        this.variable.InitialValue = addValue;
                    }

                    this.RaisePropertyChanged("InitialValue");
                    this.RaisePropertyChanged("InitialValueToolTip");
                }
            }
        }

        /// <summary>
        /// 註解與子註解的提示文字
        /// </summary>
        public string CommentToolTip
        {
            get
            {
                // Sub-comments appear only when member expansion is supported.
                bool canShowSubComment = this.variableOptionManager.CanExpandVarMember;
                string commentText = string.Empty;
                string subCommentText = string.Empty;
                // One character budget is shared by both parts. With a budget of 10 and a
                // 12-character comment, the comment becomes its first 10 characters plus "..." and
                // the budget drops to -3. A 3-character sub-comment then shows as "..." alone.
                int availableLength = this.variableOptionManager.ToolTipMaxLength;

                if (!string.IsNullOrEmpty(this.Comment))
                {
                    commentText = this.GetStringLimit(this.Comment, ref availableLength);
                    // Labels are fetched from the language manager on each read, so a language
                    // switch only needs the CommentToolTip notification.
                    commentText = UIFrameworkManager.LanguageManager.GetString("PRG_BASICDESIGNER_VAR_COMMENT") + ":" + commentText;
                }

                if (!string.IsNullOrEmpty(this.variable.SubComment) && canShowSubComment)
                {
                    subCommentText = this.GetStringLimit(this.variable.SubComment, ref availableLength);
                    subCommentText = UIFrameworkManager.LanguageManager.GetString("PRG_BASICDESIGNER_VAR_SUBCMT") + ":" + subCommentText;
                }

                // Empty parts are dropped, so a variable with only a sub-comment gets no leading
                // blank line.
                return string.Join("\n", new List<string>() { commentText, subCommentText }.Where(s => !string.IsNullOrEmpty(s)));
            }
        }

        /// <summary>
        /// Property - Comment
        /// </summary>
        public string Comment
        {
            get
            {
                if (this.variable.Comment == null)
                {
                    return string.Empty;
                }

                // Line breaks are normalised to CRLF and blank lines are removed. For example
                // "a\n\nb\r\nc" becomes "a\r\nb\r\nc": the LF split gives "a", "", "b\r", "c",
                // each is rebuilt with a CRLF ending, and the empty pieces of the CRLF split are
                // dropped.
                if (this.variable.Comment.Contains("\n"))
                {
                    string result = string.Empty;
                    foreach (string line in this.variable.Comment.Split('\n').ToList())
                    {
                        // A line that already ends in CR gets only LF, so existing CRLF pairs are
                        // not doubled.
                        result += line.Contains("\r") ? line + "\n" : line + "\r\n";
                    }

                    string[] lines = result.Split(new string[] { "\r\n" }, StringSplitOptions.None).Where(x => !string.IsNullOrEmpty(x)).ToArray();
                    return string.Join("\r\n", lines);
                }

                return this.variable.Comment;
            }
            set
            {
                string newComment;
                // The setter applies the same normalisation as the getter, so stored comments
                // never hold blank lines or bare LF breaks, and a repeated write of the same text
                // compares equal.
                if (value == null)
                {
                    newComment = string.Empty;
                }
                else if (value.Contains("\n"))
                {
                    string result = string.Empty;
                    foreach (string line in value.Split('\n').ToList())
                    {
                        result += line.Contains("\r") ? line + "\n" : line + "\r\n";
                    }

                    string[] lines = result.Split(new string[] { "\r\n" }, StringSplitOptions.None).Where(x => !string.IsNullOrEmpty(x)).ToArray();
                    newComment = string.Join("\r\n", lines);
                }
                else
                {
                    newComment = value;
                }

                // Only a real change is recorded, and then both Comment and CommentToolTip are
                // raised.
                if (this.variable.Comment != newComment)
                {
                    if (this.UndoableActionManager != null)
                    {
                        this.UndoableActionManager.RecordAction(new SetCommentUndoableAction(() => this.FocusView, this.variable, newComment));
                    }
                    else
                    {
                        this.variable.Comment = newComment;
                    }

                    this.RaisePropertyChanged("Comment");
                    this.RaisePropertyChanged("CommentToolTip");
                }
            }
        }

        /// <summary>
        /// 設定註解與子註解
        /// </summary>
        public void SetExpandMember(string majCmt, string subCmt)
        {
            // Main comment and sub-comment are recorded as one undoable action, so one undo
            // restores both. No notification is raised here; the Variable's own Comment and
            // SubComment events reach Variable_PropertyChanged.
            if (this.variable.Comment != majCmt || this.variable.SubComment != subCmt)
            {
                if (this.UndoableActionManager != null)
                {
                    this.UndoableActionManager.RecordAction(new SetExpandMemberUndoableAction(() => this.FocusView, this.variable, majCmt, subCmt) { VarSubCmtManager = varSubCmtManager });
                }
                else
                {
                    this.variable.Comment = majCmt;
                    this.variable.SubComment = subCmt;
                }
            }
        }

        /// <summary>
        /// Property - Type
        /// </summary>
        public string Type
        {
            get
            {
                // Reading has a side effect: unless both the function-block array option and the
                // REF_TO option are on, the Variable's IsRefTo flag is cleared before the type
                // text is built.
                if (!this.variableOptionManager.ArraySupportFb || !this.variableOptionManager.CanDataTypeSupportRefTo)
                {
                    this.variable.DataType.IsRefTo = false;
                }
                return this.variable.DataType.ToString();
            }
            set
            {
                // Input that equals the current type text, or that the parser cannot read, changes
                // nothing.
                if (value != null && this.variable.DataType.ToString() != value)
                {
                    BaseType newType;
                    POU pou = null;
                    GlobalVarWorkSheet globalVarWorkSheet = null;
                    // The POU lookup by sheet name feeds the STEP rule below, where a null POU
                    // means STEP is not allowed.
                    this.project.PouManager.TryGetPouByName(this.currentVarWorkSheet.Name, out pou);
                    this.project.GlobalVarManager.TryGetVarWorkSheetByName(this.currentVarWorkSheet.Name, out globalVarWorkSheet);

                    if (this.varTypeParser.TryGetVariableTableType(value, out newType))
                    {
                        if (newType is ArrayType)
                        {
                            ArrayType arrayType = newType as ArrayType;
                            // With the one-dimension option, extra dimensions are removed from the
                            // parsed object, and the result is refused unless its first range
                            // starts at 0. For example, a two-dimensional array whose first range
                            // starts at 1 is trimmed to that range and then refused.
                            if (this.variableOptionManager.IsArrayOnlyForDimensionOne && arrayType.DimensionList.Count > 0)
                            {
                                while (arrayType.DimensionList.Count != 1)
                                {
                                    arrayType.DimensionList.Remove(arrayType.DimensionList.Last());
                                }

                                if (arrayType.DimensionList[0].Lower != 0)
                                {
                                    // A refused type is replaced by the current type; the action
                                    // below is still recorded with that type.
                                    newType = this.variable.DataType;
                                }
                            }

                            // Arrays of STEP are refused whenever the project defines the system
                            // STEP type.
                            if (this.dutManager.DataTypeList.Any(x => x.IsSystemDefault && x.Name == "STEP"))
                            {
                                DerivedType stepType = arrayType.BaseType as DerivedType;
                                if (stepType != null && stepType.Name.Equals("STEP", this.ignoreCase))
                                {
                                    newType = this.variable.DataType;
                                }
                            }

                            // Arrays of function-block types are refused unless the option allows
                            // them.
                            if (!this.variableOptionManager.ArraySupportFb && arrayType.BaseType is DerivedType)
                            {
                                DerivedType fbType = arrayType.BaseType as DerivedType;
                                if (this.project.IsFbDerivedType(fbType))
                                {
                                    newType = this.variable.DataType;
                                }
                            }
                        }
                        else
                        {
                            DerivedType derivedType = newType as DerivedType;
                            if (derivedType != null)
                            {
                                // Variable-length array types are accepted only for VAR_IN_OUT
                                // variables.
                                if (this.variable.VariableClass != VarScope.VAR_IN_OUT && this.varTypeParser.IsVLAry(newType.ToString()))
                                {
                                    newType = this.variable.DataType;
                                }

                                // A STEP variable is accepted only inside an SFC POU; on global
                                // sheets the POU lookup fails and the type is refused.
                                if (this.dutManager.DataTypeList.Any(x => x.IsSystemDefault && x.Name == "STEP") && derivedType.Name.Equals("STEP", this.ignoreCase))
                                {
                                    if (pou == null || pou.CodeLanguage != ProgrammingLanguage.SFC)
                                    {
                                        newType = this.variable.DataType;
                                    }
                                }
                            }
                            else if (newType is StringType && (newType as StringType).Length > this.variableOptionManager.GetStringTypeLengthRange.UpperBound)
                            {
                                newType = this.variable.DataType;
                            }
                        }

                        if (this.UndoableActionManager != null)
                        {
                            this.UndoableActionManager.RecordAction(new SetVarTypeUndoableAction(() => this.FocusView, this.variable, newType));
                        }
                        else
                        {
                            this.variable.DataType = newType;
                        }

                        // The raised name is DataType; the Type notification itself comes from
                        // Variable_PropertyChanged once the Variable reports the change.
                        this.RaisePropertyChanged("DataType");
                        this.RaisePropertyChanged("IsInitialValueButtonVisible");
                    }
                }
            }
        }

        /// <summary>
        /// Property - ArrayBaseTypeList
        /// </summary>
        public ObservableCollection<BaseType> ArrayBaseTypeList
        {
            get { return this.arrayBaseTypeList; }
            protected set
            {
                this.SetProperty(ref this.arrayBaseTypeList, value, () => this.ArrayBaseTypeList);
            }
        }

        /// <summary>
        /// Property - ChildItems
        /// </summary>
        public ObservableCollection<VariableModel> ChildItems
        {
            get { return this.childItems; }
            set
            {
                this.SetProperty(ref this.childItems, value, () => this.ChildItems);
            }
        }

        /// <summary>
        /// Property - AddressIsEnabled
        /// </summary>
        public bool AddressIsEnabled
        {
            get
            {
                // A STEP variable with no readable address is never editable here, whatever the
                // stored flag says.
                if (string.Equals(this.Type, "STEP", StringComparison.InvariantCultureIgnoreCase) && this.Address.Length == 0)
                {
                    return false;
                }
                return this.addressIsEnabled;
            }
            set
            {
                // Raises a notification even when the value is the same; ChangedAddress relies on
                // this to refresh bindings.
                this.addressIsEnabled = value;
                this.RaisePropertyChanged(() => this.AddressIsEnabled);
            }
        }

        /// <summary>
        /// 位址為空時顯示的文字
        /// </summary>
        public string NullTextForAddress
        {
            get
            {
                // EtherCAT global sheets show the placeholder for an empty address, unless arrays
                // of function blocks are supported.
                if (this.currentVarWorkSheet is EtherCATGlobalVarWorkSheet)
                {
                    if (this.variableOptionManager.ArraySupportFb)
                    {
                        return string.Empty;
                    }
                    return STR_Auto;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Property - InitialValueIsEnabled
        /// </summary>
        public bool InitialValueIsEnabled
        {
            get { return this.initialValueIsEnabled; }
            set
            {
                this.initialValueIsEnabled = value;
                this.RaisePropertyChanged(() => this.InitialValueIsEnabled);
            }
        }

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            //更新labelCmt跟labelSubCmt的語言
            this.labelCmt = UIFrameworkManager.LanguageManager.GetString("PRG_BASICDESIGNER_VAR_COMMENT");
            this.labelSubCmt = UIFrameworkManager.LanguageManager.GetString("PRG_BASICDESIGNER_VAR_SUBCMT");
            this.RaisePropertyChanged("CommentToolTip");
        }

        /// <summary>
        /// Variable屬性更動時事件
        /// </summary>
        private void Variable_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender is the Variable; each property name below maps to the notifications and
            // re-checks this row needs.
            Variable var = sender as Variable;

            if (string.Compare(e.PropertyName, "VariableClass") == 0)
            {
                // A new scope can change the allowed type lists, for example VAR_IN_OUT in a
                // function block.
                this.CheckBaseTypeList();
            }
            if (string.Compare(e.PropertyName, "ShowVarClassString") == 0)
            {
                // Changes to the scope display rerun the address and initial-value enable rules.
                this.ChangedAddress(var.DataType);
            }
            if (string.Compare(e.PropertyName, "Name") == 0)
            {
                this.RaisePropertyChanged("Name");
            }
            if (string.Compare(e.PropertyName, "Address") == 0)
            {
                this.RaisePropertyChanged("Address");
                // Cached addresses are dropped before the refresh, which is queued on the UI
                // dispatcher at Normal priority and so runs after the current handler and the edit
                // that caused it have finished.
                varAddressManager?.CleanVarAddrCache();
                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                        System.Windows.Threading.DispatcherPriority.Normal,
                        new Action(() =>
                        {
                            refreshAddressFunction?.Invoke();
                        }));
            }
            if (string.Compare(e.PropertyName, "Comment") == 0)
            {
                this.RaisePropertyChanged("Comment");
                this.RaisePropertyChanged("CommentToolTip");
            }
            if (string.Compare(e.PropertyName, "SubComment") == 0)
            {
                this.RaisePropertyChanged("CommentToolTip");
            }
            if (string.Compare(e.PropertyName, "InitialValue") == 0)
            {
                this.RaisePropertyChanged("InitialValue");
                this.RaisePropertyChanged("InitialValueToolTip");
            }
            if (string.Compare(e.PropertyName, "DataType") == 0)
            {
                // ChangedAddress and DataTypeChanged may write the Variable's Address or
                // InitialValue, which raises this handler again for those names before this branch
                // ends.
                this.RaisePropertyChanged("Type");
                this.ChangedAddress(var.DataType);
                this.DataTypeChanged();
                this.RaisePropertyChanged("IsExpMemButtonVisible");
                // Rows not in the shared list, such as child rows, get index -1 and no index
                // refresh.
                int refreshIndex = variables?.IndexOf(this) ?? -1;
                if (refreshIndex >= 0)
                {
                    refreshAddress?.Invoke(refreshIndex);
                }
            }

            // Any Variable change made while no undoable action is executing clears the whole undo
            // history, including writes made directly by this class such as address clearing.
            // Changes made by a recorded action keep the history.
            if (this.UndoableActionManager != null)
            {
                if (this.UndoableActionManager.ActionIsExecuting == false)
                {
                    this.UndoableActionManager.Clear();
                }
            }
        }

        /// <summary>
        /// 是否看eip在邏輯上有沒有部分地方只能使用Timer跟Counter數位型態
        /// </summary>
        private bool IsTimerCounterElementaryType(BaseType type)
        {
            ElementaryType elementaryType;
            // Only the elementary TIMER and COUNTER kinds count; derived types built on them do
            // not.
            if (type is ElementaryType)
            {
                elementaryType = type as ElementaryType;
                if (elementaryType.DataType == ElementaryDataType.COUNTER || elementaryType.DataType == ElementaryDataType.TIMER)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 檢查目前是那一種Baset Type，要回傳何種型態
        /// </summary>
        private void CheckBaseTypeList()
        {
            // EIP
            if (currentVarWorkSheet is EipGlobalVarWorkSheet)
            {
                // EIP, OPC UA and C-language global sheets take both lists from their own option
                // sets and ignore scope, SFC and function-block rules.
                this.BaseTypeList = this.variableOptionManager.GetEipBaseTypeList;
                this.ArrayBaseTypeList = this.variableOptionManager.GetEipArrayBaseTypeList;
            }
            // OPCUA
            else if (currentVarWorkSheet is OpcuaGlobalVarWorkSheet)
            {
                this.BaseTypeList = this.variableOptionManager.GetOpcuaBaseTypeList;
                this.ArrayBaseTypeList = this.variableOptionManager.GetOpcuaArrayBaseTypeList;
            }
            // C Language
            else if (currentVarWorkSheet is CGlobalVarWorkSheet)
            {
                this.BaseTypeList = this.variableOptionManager.GetCBaseTypeList;
                this.ArrayBaseTypeList = this.variableOptionManager.GetCArrayBaseTypeList;
            }
            else // 一般工程變數
            {
                // For ordinary sheets the later function-block and function checks override this
                // first choice, and the function check runs last, so it wins when both flags are
                // set. ArrayBaseTypeList keeps the list given to the constructor in this branch.
                if (isSFC && !variable.IsRetain)
                {
                    this.BaseTypeList = this.variableOptionManager.GetSfcBaseTypeList;
                }
                else if (this.OpenAddSymbolViewFromFB && currentVarWorkSheet is GlobalVarWorkSheet)
                {
                    var varGlobalBaseTypeList = new ObservableCollection<BaseType>();
                    foreach (var baseType in this.variableOptionManager.GetBaseTypeList)
                    {
                        if (!IsTimerCounterElementaryType(baseType))
                        {
                            varGlobalBaseTypeList.Add(baseType);
                        }
                    }
                    this.BaseTypeList = varGlobalBaseTypeList;
                }
                else
                {
                    this.BaseTypeList = this.variableOptionManager.GetBaseTypeList;
                }

                if (this.isFB)
                {
                    if (variable.VariableClass == VarScope.VAR_IN_OUT)
                    {
                        this.BaseTypeList = this.variableOptionManager.GetVarInOutBaseTypeList;
                    }
                    //UTR2的FB不支援VarInput與VarOutput中存放陣列
                    else if (!this.variableOptionManager.ArraySupportFb && (variable.VariableClass == VarScope.VAR_INPUT || variable.VariableClass == VarScope.VAR_OUTPUT))
                    {
                        this.BaseTypeList = this.variableOptionManager.GetVarInputOutputBaseTypeList;
                    }
                    else
                    {
                        this.BaseTypeList = this.variableOptionManager.GetVarBaseTypeList;
                    }
                }

                if (this.isFunction)
                {
                    if (variable.VariableClass == VarScope.VAR_IN_OUT)
                    {
                        this.BaseTypeList = this.variableOptionManager.GetVarInOutBaseTypeList;
                    }
                    //UTR2的FB不支援VarInput與VarOutput中存放陣列
                    else if (variable.VariableClass == VarScope.VAR_INPUT || variable.VariableClass == VarScope.VAR_OUTPUT)
                    {
                        this.BaseTypeList = this.variableOptionManager.GetVarInputOutputBaseTypeList;
                    }
                    else
                    {
                        this.BaseTypeList = this.variableOptionManager.GetFuncBaseTypeList;
                    }
                }
            }

            // Every array entry collapses to "ARRAY", so a list with several array types yields
            // that text more than once.
            this.typeList.Clear();
            foreach (BaseType baseType in this.baseTypeList)
            {
                if (baseType is ArrayType)
                {
                    this.typeList.Add("ARRAY");
                }
                else
                {
                    this.typeList.Add(baseType.ToString());
                }
            }

            // ref to
            if (this.variableOptionManager.CanDataTypeSupportRefTo)
            {
                // ToList takes a snapshot so the loop can add to the same collection. For example
                // BOOL, INT and ARRAY gain REF_TO BOOL, REF_TO INT and REF_TO ARRAY, doubling the
                // count.
                this.typeList.ToList().ForEach(x => { this.typeList.Add("REF_TO " + x); });
            }
        }

        /// <summary>
        /// Public entry for callers that changed OpenAddSymbolViewFromFB or other inputs the
        /// constructor could not see.
        /// </summary>
        public void UpdateBaseTypeList()
        {
            this.CheckBaseTypeList();
        }

        #region VarClass
        /// <summary>
        /// Property - VarIsChecked
        /// </summary>
        public bool VarIsChecked
        {
            get
            {
                return this.varIsChecked;
            }
            set
            {
                // The scope setters leave the other checked flags as they are; SetVarClassString
                // takes the first true flag in the order Var, Input, Output, InOut, External,
                // Temp. Setting a flag to false changes no checkable flags.
                this.varIsChecked = value;
                if (this.varIsChecked)
                {
                    this.VarIsCheckable = false;
                    this.VarInputIsCheckable = true;
                    this.VarOutputIsCheckable = true;
                    this.VarInOutIsCheckable = true;
                    this.VarExternalIsCheckable = true;
                    this.VarTempIsCheckable = true;
                }
                this.RaisePropertyChanged(() => this.VarIsChecked);
                this.SetVarClassString();
            }
        }
        /// <summary>
        /// Property - VarInputIsChecked
        /// </summary>
        public bool VarInputIsChecked
        {
            get
            {
                return this.varInputIsChecked;
            }
            set
            {
                this.varInputIsChecked = value;
                if (this.varInputIsChecked)
                {
                    this.VarIsCheckable = true;
                    this.VarInputIsCheckable = false;
                    this.VarOutputIsCheckable = true;
                    this.VarInOutIsCheckable = true;
                    this.VarExternalIsCheckable = true;
                    this.VarTempIsCheckable = true;
                }
                this.RaisePropertyChanged(() => this.VarInputIsChecked);
                this.SetVarClassString();
            }
        }
        /// <summary>
        /// Property - VarOutputIsChecked
        /// </summary>
        public bool VarOutputIsChecked
        {
            get
            {
                return this.varOutputIsChecked;
            }
            set
            {
                this.varOutputIsChecked = value;
                if (this.varOutputIsChecked)
                {
                    this.VarIsCheckable = true;
                    this.VarInputIsCheckable = true;
                    this.VarOutputIsCheckable = false;
                    this.VarInOutIsCheckable = true;
                    this.VarExternalIsCheckable = true;
                    this.VarTempIsCheckable = true;
                }
                this.RaisePropertyChanged(() => this.VarOutputIsChecked);
                this.SetVarClassString();
            }
        }
        /// <summary>
        /// Property - VarInOutIsChecked
        /// </summary>
        public bool VarInOutIsChecked
        {
            get
            {
                return this.varInOutIsChecked;
            }
            set
            {
                this.varInOutIsChecked = value;
                if (this.varInOutIsChecked)
                {
                    this.VarIsCheckable = true;
                    this.VarInputIsCheckable = true;
                    this.VarOutputIsCheckable = true;
                    this.VarInOutIsCheckable = false;
                    this.VarExternalIsCheckable = true;
                    this.VarTempIsCheckable = true;
                }
                this.RaisePropertyChanged(() => this.VarInOutIsChecked);
                this.SetVarClassString();
            }
        }
        /// <summary>
        /// Property - VarExternalIsChecked
        /// </summary>
        public bool VarExternalIsChecked
        {
            get
            {
                return this.varExternalIsChecked;
            }
            set
            {
                this.varExternalIsChecked = value;
                if (this.varExternalIsChecked)
                {
                    this.VarIsCheckable = true;
                    this.VarInputIsCheckable = true;
                    this.VarOutputIsCheckable = true;
                    this.VarInOutIsCheckable = true;
                    this.VarExternalIsCheckable = false;
                    this.VarTempIsCheckable = true;

                }
                this.RaisePropertyChanged(() => this.VarExternalIsChecked);
                this.SetVarClassString();
            }
        }
        /// <summary>
        /// Property - VarTempIsChecked
        /// </summary>
        public bool VarTempIsChecked
        {
            get
            {
                return this.varTempIsChecked;
            }
            set
            {
                this.varTempIsChecked = value;
                if (this.varTempIsChecked)
                {
                    this.VarIsCheckable = true;
                    this.VarInputIsCheckable = true;
                    this.VarOutputIsCheckable = true;
                    this.VarInOutIsCheckable = true;
                    this.VarExternalIsCheckable = true;
                    this.VarTempIsCheckable = false;
                }
                this.RaisePropertyChanged(() => this.VarTempIsChecked);
                this.SetVarClassString();
            }
        }
        #endregion

        #region QualifiedVariables
        /// <summary>
        /// Prop - RetainIsChecked
        /// </summary>
        public bool RetainIsChecked
        {
            get { return this.retainIsChecked; }
            set
            {
                // Fires from the qualifier collection handler too; SetVarQualifierString then
                // finds the qualifier already in place and records nothing, which keeps the two
                // from looping.
                this.retainIsChecked = value;
                this.RaisePropertyChanged(() => this.RetainIsChecked);

                // With arrays of function blocks supported, the address is always cleared.
                // Otherwise a timer without retain support for the T register is cleared, an
                // editable address is kept, and an unparsable or non-editable one is cleared.
                bool needClearAddress = true;
                if (!this.variableOptionManager.ArraySupportFb)
                {
                    bool registerTSupported = this.variableOptionManager.GetRetainRegisterSupportList.Contains("T");
                    bool varKindIsTimer = this.project.TagTypeSizer.IsKindOfType(this.variable.DataType, ElementaryDataType.TIMER);
                    if (!registerTSupported && varKindIsTimer)
                    {
                        needClearAddress = true;
                    }
                    else
                    {
                        AddressInfo addresInfo;
                        if (this.addressManager.TryGetAddressInfoInTag(this.variable.Address, out addresInfo))
                        {
                            if (addresInfo.VarTableEditAvailable)
                            {
                                needClearAddress = false;
                            }
                        }
                    }
                }

                // 此檢查會修正位址為空而且由ConstantIsChecked寫入的問題
                if (needClearAddress)
                {
                    // Written straight to the Variable with no undoable action, so it raises the
                    // Address handler, which clears undo history unless an action is executing.
                    this.variable.Address = string.Empty;
                }
                this.SetVarQualifierString();
                this.RaisePropertyChanged("IsAddressButtonVisible");
            }
        }

        /// <summary>
        /// Prop - StaticIsChecked
        /// </summary>
        public bool StaticIsChecked
        {
            get { return this.staticIsChecked; }
            set
            {
                this.staticIsChecked = value;
                this.RaisePropertyChanged(() => this.StaticIsChecked);
                this.SetVarQualifierString();
            }
        }

        /// <summary>
        /// Prop - ConstantIsChecked
        /// </summary>
        public bool ConstantIsChecked
        {
            get { return this.constantIsChecked; }
            set
            {
                this.constantIsChecked = value;
                this.RaisePropertyChanged(() => this.ConstantIsChecked);
                // 如果是ISP機種並且是UTR3以下版本Constant功能要clear address
                if (this.variableOptionManager.ArraySupportFb)
                {
                    this.variable.Address = string.Empty;
                }
                this.SetVarQualifierString();
                this.RaisePropertyChanged("IsAddressButtonVisible");
            }
        }
        #endregion

        #region IsCheckable
        /// <summary>
        /// Property - VarIsCheckable
        /// </summary>
        public bool VarIsCheckable
        {
            get
            {
                return this.varIsCheckable;
            }
            set
            {
                this.varIsCheckable = value;
                this.RaisePropertyChanged(() => this.VarIsCheckable);
            }
        }
        /// <summary>
        /// Property - VarInputIsCheckable
        /// </summary>
        public bool VarInputIsCheckable
        {
            get
            {
                return this.varInputIsCheckable;
            }
            set
            {
                this.varInputIsCheckable = value;
                this.RaisePropertyChanged(() => this.VarInputIsCheckable);
            }
        }
        /// <summary>
        /// Property - VarOutputIsCheckable
        /// </summary>
        public bool VarOutputIsCheckable
        {
            get
            {
                return this.varOutputIsCheckable;
            }
            set
            {
                this.varOutputIsCheckable = value;
                this.RaisePropertyChanged(() => this.VarOutputIsCheckable);
            }
        }
        /// <summary>
        /// Property - VarInOutIsCheckable
        /// </summary>
        public bool VarInOutIsCheckable
        {
            get
            {
                return this.varInOutIsCheckable;
            }
            set
            {
                this.varInOutIsCheckable = value;
                this.RaisePropertyChanged(() => this.VarInOutIsCheckable);
            }
        }
        /// <summary>
        /// Property - VarExternalIsCheckable
        /// </summary>
        public bool VarExternalIsCheckable
        {
            get
            {
                return this.varExternalIsCheckable;
            }
            set
            {
                this.varExternalIsCheckable = value;
                this.RaisePropertyChanged(() => this.VarExternalIsCheckable);
            }
        }
        /// <summary>
        /// Property - VarTempIsCheckable
        /// </summary>
        public bool VarTempIsCheckable
        {
            get
            {
                return this.varTempIsCheckable;
            }
            set
            {
                this.varTempIsCheckable = value;
                this.RaisePropertyChanged(() => this.VarTempIsCheckable);
            }
        }
        #endregion

        /// <summary>
        /// 指示這個TreeListNode節點是否為FB的變數
        /// </summary>
        public bool IsFB
        {
            get
            {
                return this.isFB;
            }
            set
            {
                this.isFB = value;
                this.RaisePropertyChanged(() => this.IsFB);
            }
        }

        /// <summary>
        /// 指示這個TreeListNode節點是否為Function的變數
        /// </summary>
        public bool IsFunction
        {
            get
            {
                return this.isFunction;
            }
            set
            {
                this.isFunction = value;
                this.RaisePropertyChanged(() => this.IsFunction);
            }
        }

        public bool IsAddSymbol
        {
            get { return this.isAddSymbol; }
            set { this.isAddSymbol = value; }
        }

        /// <summary>
        /// 指示由VarTable第一層展開時是否要展開這個TreeListNode節點
        /// </summary>
        public bool IsExpanded
        {
            // Stored in the base class's property bag, not a field.
            get { return this.GetProperty<bool>(() => this.IsExpanded); }
            set { this.SetProperty(() => this.IsExpanded, value); }
        }

        /// <summary>
        /// 取得與設定ImportSearchTagManager物件
        /// </summary>
        public PelreLin.DranoVel.Programming.Project.Function.IImportSearchTagManager ImportSearchTagManager { get; set; }

        /// <summary>
        /// 取得或設定Parent物件
        /// </summary>
        public VariableModel ParentItem { get; set; }

        /// <summary>
        /// 取得與設定性質Option管理物件
        /// </summary>
        public IVariableOptionManager VariableOptionManager { get { return this.variableOptionManager; } }

        /// <summary>
        /// 取得與設定從FB開啟Add Symbol畫面
        /// </summary>
        public bool OpenAddSymbolViewFromFB { get; set; }

        private void SetVarClassString()
        {
            // Starts from the current scope, so when no flag is true nothing changes and nothing
            // is recorded.
            VarScope vc = this.variable.VariableClass;
            if (this.varIsChecked)
            {
                vc = VarScope.VAR;
            }
            else if (this.varInputIsChecked)
            {
                vc = VarScope.VAR_INPUT;
            }
            else if (this.varOutputIsChecked)
            {
                vc = VarScope.VAR_OUTPUT;
            }
            else if (this.varInOutIsChecked)
            {
                vc = VarScope.VAR_IN_OUT;
            }
            else if (this.varExternalIsChecked)
            {
                vc = VarScope.VAR_EXTERNAL;
            }
            else if (this.varTempIsChecked)
            {
                vc = VarScope.VAR_TEMP;
            }

            if (vc != this.variable.VariableClass)
            {
                if (this.UndoableActionManager != null)
                {
                    this.UndoableActionManager.RecordAction(new SetClassUndoableAction(() => this.FocusView, this.variable, vc));
                }
                else
                {
                    this.variable.VariableClass = vc;
                }
            }
        }

        public bool FocusView
        {
            // Reading raises FocusViewEvent with null sender and arguments and returns true. The
            // undoable actions receive it as a lambda, so the event fires only when an action
            // evaluates it.
            get
            {
                this.FocusViewEvent?.Invoke(null, null);
                return true;
            }
        }

        private void SetVarQualifierString()
        {
            // Checked qualifiers that are missing are added first, then unchecked ones that are
            // present are removed. Each change is its own undoable action, so toggling one
            // qualifier records exactly one.
            if (this.retainIsChecked && !this.variable.VariableQualifiers.Contains(VarQualifier.RETAIN))
            {
                if (this.UndoableActionManager != null)
                {
                    this.UndoableActionManager.RecordAction(new AddQualifierUndoableAction(() => this.FocusView, this.variable, VarQualifier.RETAIN));
                }
                else
                {
                    this.variable.VariableQualifiers.Add(VarQualifier.RETAIN);
                }
            }
            //staticIsChecked
            if (this.staticIsChecked && !this.variable.VariableQualifiers.Contains(VarQualifier.STATIC))
            {
                if (this.UndoableActionManager != null)
                {
                    this.UndoableActionManager.RecordAction(new AddQualifierUndoableAction(() => this.FocusView, this.variable, VarQualifier.STATIC));
                }
                else
                {
                    this.variable.VariableQualifiers.Add(VarQualifier.STATIC);
                }
            }

            if (this.constantIsChecked && !this.variable.VariableQualifiers.Contains(VarQualifier.CONSTANT))
            {
                if (this.UndoableActionManager != null)
                {
                    this.UndoableActionManager.RecordAction(new AddQualifierUndoableAction(() => this.FocusView, this.variable, VarQualifier.CONSTANT));
                }
                else
                {
                    this.variable.VariableQualifiers.Add(VarQualifier.CONSTANT);
                }
            }

            if (!this.retainIsChecked && this.variable.VariableQualifiers.Contains(VarQualifier.RETAIN))
            {
                if (this.UndoableActionManager != null)
                {
                    this.UndoableActionManager.RecordAction(new RemoveQualifierUndoableAction(() => this.FocusView, this.variable, VarQualifier.RETAIN));
                }
                else
                {
                    this.variable.VariableQualifiers.Remove(VarQualifier.RETAIN);
                }
            }
            if (!this.staticIsChecked && this.variable.VariableQualifiers.Contains(VarQualifier.STATIC))
            {
                if (this.UndoableActionManager != null)
                {
                    this.UndoableActionManager.RecordAction(new RemoveQualifierUndoableAction(() => this.FocusView, this.variable, VarQualifier.STATIC));
                }
                else
                {
                    this.variable.VariableQualifiers.Remove(VarQualifier.STATIC);
                }
            }

            if (!this.constantIsChecked && this.variable.VariableQualifiers.Contains(VarQualifier.CONSTANT))
            {
                if (this.UndoableActionManager != null)
                {
                    this.UndoableActionManager.RecordAction(new RemoveQualifierUndoableAction(() => this.FocusView, this.variable, VarQualifier.CONSTANT));
                }
                else
                {
                    this.variable.VariableQualifiers.Remove(VarQualifier.CONSTANT);
                }
            }
        }

        /// <summary>
        /// Set default VarScope Radio var = VarInput > VarOutput = VarInOut = VarExternal = VarTemp
        /// Set default QualifierVar retainVar
        /// </summary>
        private void DefaultVarScope()
        {
            #region VarScope default
            // VarScope is var
            if (this.variable.VariableClass == VarScope.VAR)
            {
                // Fields are set directly, with no notifications or actions, because this runs
                // inside the constructor before any listener exists. A scope outside the six
                // handled leaves every flag false.
                this.varIsChecked = true;
            }
            // VarScope is VarInput
            else if (this.variable.VariableClass == VarScope.VAR_INPUT)
            {
                this.varInputIsChecked = true;
            }
            // VarScope is VarOutput
            else if (this.variable.VariableClass == VarScope.VAR_OUTPUT)
            {
                this.varOutputIsChecked = true;
            }
            // VarScope is VarInOut
            else if (this.variable.VariableClass == VarScope.VAR_IN_OUT)
            {
                this.varInOutIsChecked = true;
            }
            // VarScope is VarExternal
            else if (this.variable.VariableClass == VarScope.VAR_EXTERNAL)
            {
                this.varExternalIsChecked = true;
            }
            //VarScope is VarTemp
            else if (this.variable.VariableClass == VarScope.VAR_TEMP)
            {
                this.varTempIsChecked = true;
            }
            #endregion

            #region QualifiedVariables
            //VarQualifiers is retain ?
            if (this.variable.VariableQualifiers?.Count > 0)
            {
                // Unknown qualifiers are ignored; a null collection skips the loop through the ?.
                // check.
                foreach (VarQualifier vq in this.variable.VariableQualifiers)
                {
                    //VarQualifiers is retain
                    if (vq == VarQualifier.RETAIN)
                    {
                        this.retainIsChecked = true;
                    }
                    //VarQualifiers is static
                    else if (vq == VarQualifier.STATIC)
                    {
                        this.staticIsChecked = true;
                    }
                    //VarQualifiers is Constant
                    else if (vq == VarQualifier.CONSTANT)
                    {
                        this.constantIsChecked = true;
                    }
                }
            }
            #endregion
        }

        private void DataTypeChanged()
        {
            // After a type change, an address that parses but is not editable in the table is
            // cleared directly; addresses that do not parse are left for ChangedAddress to handle.
            varAddressManager?.CleanVarAddrCache();
            AddressInfo addresInfo;
            if (this.addressManager != null && this.addressManager.TryGetAddressInfoInTag(this.variable.Address, out addresInfo))
            {
                if (!addresInfo.VarTableEditAvailable)
                {
                    this.variable.Address = string.Empty;
                }
            }
        }

        public void ChangedAddress(BaseType dataType)
        {
            // The enum list is rebuilt only for enum types, with an empty first entry. Selecting
            // that entry also resets the shared default initial value to empty.
            this.selectedEnumInitialValue = string.Empty;

            //EnumType
            if (dataType is DerivedType)
            {
                DataType d = this.ReturnDataType(dataType as DerivedType);
                if (d != null && d.BaseType is EnumType)
                {
                    this.enumInitialValueList.Clear();
                    EnumType et = d.BaseType as EnumType;
                    this.enumInitialValueList.Add(string.Empty);
                    foreach (EnumValue item in et.EnumBody)
                    {
                        this.enumInitialValueList.Add(item.Name);
                    }

                    if (this.enumInitialValueList.Count() > 0)
                    {
                        this.SelectedEnumInitialValue = this.enumInitialValueList.First();
                    }
                }
            }

            // IsFBPouList.Any()
            if (this.variableOptionManager.ArraySupportFb)
            {
                // Function-block POUs whose name equals the type text exactly, case included,
                // count as function-block typed.
                var isFBPouList = this.pouManager.GetFbPouList().Where(fb => fb.Name.Equals(this.variable.DataType.ToString()));

                // 當位於FB或是是執行範圍是FB區域且變數類型為VarInOut或FB為DerivedType，則位址資訊也需要進行相關清空之動作
                if ((this.isFB && (this.variable.VariableClass == VarScope.VAR_IN_OUT || this.variable.VariableClass == VarScope.VAR_TEMP))
                     || (!this.isFB && !this.isFunction && this.variable.VariableClass == VarScope.VAR_TEMP)
                     || this.isFunction
                     || (this.currentVarWorkSheet?.IsReadOnly ?? true)
                     || this.ConstantIsChecked
                     || isFBPouList.Count() > 0)
                {
                    this.AddressIsEnabled = false;
                }
                else
                {
                    this.AddressIsEnabled = true;
                }

                //來源檔案不為FB可改為只有Input, Output, 或ElementaryType
                if ((this.currentVarWorkSheet?.IsReadOnly ?? true) || this.variable.VariableClass == VarScope.VAR_IN_OUT || !(this.variable.DataType is ElementaryType))
                {
                    bool isInitialValueVisible = false;
                    GlobalVarWorkSheet nowSheet = this.currentVarWorkSheet as GlobalVarWorkSheet;
                    // On ECAM global sheets, derived types and arrays of derived types keep the
                    // initial value editable.
                    if (nowSheet != null && nowSheet.Type == GlobalVarSheetType.Ecam)
                    {
                        if (this.variable.DataType is DerivedType)
                        {
                            isInitialValueVisible = true;
                        }
                        else
                        {
                            ArrayType arrayType = this.variable.DataType as ArrayType;
                            if (arrayType != null && arrayType.BaseType is DerivedType)
                            {
                                isInitialValueVisible = true;
                            }
                        }
                    }

                    this.InitialValueIsEnabled = isInitialValueVisible;
                    // An existing initial value is wiped, written straight to the Variable, unless
                    // the type is derived or an array of a derived type.
                    if (this.variable.InitialValue.ToString() != string.Empty)
                    {
                        if (!(this.variable.DataType is DerivedType))
                        {
                            ArrayType arrayType = this.variable.DataType as ArrayType;
                            if (arrayType != null)
                            {
                                if (!(arrayType.BaseType is DerivedType))
                                {
                                    this.variable.InitialValue = new SimpleValue();
                                }
                            }
                            else
                            {
                                this.variable.InitialValue = new SimpleValue();
                            }
                        }
                    }
                }
                else
                {
                    // Writable elementary variables outside VAR_IN_OUT keep initial-value editing.
                    this.InitialValueIsEnabled = true;
                }
            }
            else
            {
                bool isStructType = false;
                bool isUnionType = false;

                bool isFBType = false;
                bool isStepType = false;
                bool isArrayForced = false;
                // The helper calls below set AddressIsEnabled themselves, but the decision chain
                // after this block always overwrites it.
                if (dataType is ArrayType)
                {
                    ArrayType arrayType = dataType as ArrayType;
                    CheckForArrayType(dataType);
                    if (arrayType.BaseType is DerivedType)
                    {
                        isArrayForced = true;
                        DerivedType baseDerivedType = arrayType.BaseType as DerivedType;
                        if (this.project.IsStructDefined(baseDerivedType.Name))
                        {
                            isStructType = true;
                        }
                        else if (this.project.IsUnionDefined(baseDerivedType.Name))
                        {
                            isUnionType = true;
                        }
                    }

                }
                else if (dataType is DerivedType)
                {
                    CheckForDutType(dataType, out isFBType, out isStepType);
                }
                else
                {
                    // 排除UTR2系列在IFB機種規定Input只可為ElementaryType和不能賦予InitialValue
                    if ((this.variable.VariableClass == VarScope.VAR_INPUT && !variableOptionManager.CanKeyInInitialValueInVarInput) || this.variable.VariableClass == VarScope.VAR_IN_OUT)
                    {
                        if (this.isFB)
                        {
                            this.InitialValueIsEnabled = false;
                        }
                        else
                        {
                            this.InitialValueIsEnabled = true;
                        }
                    }
                    else
                    {
                        this.InitialValueIsEnabled = true;
                    }
                }

                bool isEnable = false;
                // Retained variables get an editable address unless they are timers and the T
                // register is not in the retain support list.
                if (this.RetainIsChecked)
                {
                    isEnable = true;

                    bool registerTSupported = this.variableOptionManager.GetRetainRegisterSupportList.Contains("T");
                    bool varKindIsTimer = this.project.TagTypeSizer.IsKindOfType(this.variable.DataType, ElementaryDataType.TIMER);
                    if (!registerTSupported && varKindIsTimer)
                    {
                        isEnable = false;
                    }
                }
                else if (!this.IsFB && isArrayForced)
                {
                    if (isStructType || isUnionType)
                    {
                        isEnable = true;
                    }
                }
                else if (!this.IsFB && !isFBType)
                {
                    if (isStepType && this.Address.Length == 0)
                    {
                        isEnable = false;
                    }
                    else
                    {
                        isEnable = true;
                    }
                }
                else if (this.IsFB && this.variableOptionManager.CanKeyInAddressInFb)
                {
                    isEnable = true;
                }
                else
                {
                    isEnable = false;
                }

                this.AddressIsEnabled = isEnable;
            }

            // Both button visibilities and the Address, InitialValue and tooltip values are
            // re-raised so the row redraws after any rule change.
            this.RaisePropertyIsAddressButtonVisible();
            this.RaisePropertyChanged("Address");
            this.RaisePropertyChanged("InitialValue");
            this.RaisePropertyChanged("InitialValueToolTip");
        }

        private void CheckForArrayType(BaseType dataType)
        {
            ArrayType arrayType = dataType as ArrayType;
            // Only called with an ArrayType. A derived base disables the address for
            // function-block types, and the system-default DUT lookup, when it succeeds, overrides
            // that.
            if (arrayType.BaseType is DerivedType)
            {
                DerivedType baseDerivedType = arrayType.BaseType as DerivedType;
                bool isFBDerivedTypeInPou = this.project.IsFbDerivedType(baseDerivedType);
                if (isFBDerivedTypeInPou)
                {
                    this.AddressIsEnabled = false;
                }
                else
                {
                    this.AddressIsEnabled = true;
                }

                DataType dut;
                if (this.project.TryGetDut(baseDerivedType.Name.ToUpper(), out dut))
                {
                    if (dut.IsSystemDefault)
                    {
                        this.AddressIsEnabled = false;
                    }
                    else
                    {
                        this.AddressIsEnabled = true;
                    }
                }

                if (isFBDerivedTypeInPou)
                {
                    this.InitialValueIsEnabled = false;
                }
                else
                {
                    this.InitialValueIsEnabled = true;
                }

                // Any initial value on an array of a derived type is reset directly to an empty
                // SimpleValue.
                if (this.variable.InitialValue.ToString() != string.Empty)
                {
                    this.variable.InitialValue = new SimpleValue();
                }

                AddressInfo addresInfo;
                if (this.addressManager != null && this.addressManager.TryGetAddressInfoInTag(this.variable.Address, out addresInfo))
                {
                    // A parsed address that is not auto-assigned is cleared unless the base is a
                    // struct or union; an address that does not parse, including an empty one, is
                    // also cleared.
                    if (!addresInfo.AutoAssignAddress)
                    {
                        bool clearAddress = true;
                        if (this.project.IsStructDefined(baseDerivedType.Name) || this.project.IsUnionDefined(baseDerivedType.Name))
                        {
                            clearAddress = false;
                        }

                        if (clearAddress)
                        {
                            this.variable.Address = string.Empty;
                        }
                    }
                }
                else
                {
                    this.variable.Address = string.Empty;
                }
            }
            else
            {
                // 排除UTR2系列在IFB機種規定Input只可為ElementaryType和不能賦予InitialValue
                if (this.variable.VariableClass == VarScope.VAR_IN_OUT && this.IsFB)
                {
                    this.InitialValueIsEnabled = false;
                }
                else
                {
                    this.InitialValueIsEnabled = true;
                }
            }
        }

        private void CheckForDutType(BaseType dataType, out bool isFbType, out bool isStepType)
        {
            isFbType = false;
            isStepType = false;

            //無底層型態且為Struct、Union或FB
            DataType dut;
            // Function-block types keep only auto-assigned addresses, and an address that does not
            // parse is cleared.
            if (this.project.IsFbDerivedType(dataType))
            {
                isFbType = true;
                this.AddressIsEnabled = false;
                AddressInfo addresInfo;
                if (this.addressManager != null && this.addressManager.TryGetAddressInfoInTag(this.variable.Address, out addresInfo))
                {
                    //位址可自動配置填入對像是ISP-FB只能保留系統自動分配的位址參照
                    if (!addresInfo.AutoAssignAddress)
                    {
                        this.variable.Address = string.Empty;
                    }
                }
                else
                {
                    this.variable.Address = string.Empty;
                }
            }
            else if (!this.variableOptionManager.HasDut)
            {
                isFbType = true;
                this.AddressIsEnabled = false;
            }
            else
            {
                this.AddressIsEnabled = true;
            }
            //STEP為系統內定義Type，波幅為系統隱藏Type
            if (this.project.TryGetDut(dataType.ToString().ToUpper(), out dut))
            {
                // System-default hidden DUTs disable the address. STEP is flagged and keeps
                // whatever address it has, while the others are cleared the same way as function
                // blocks.
                if (dut.IsSystemDefault && dut.IsHidden)
                {
                    this.AddressIsEnabled = false;
                    if (dut.Name.EqualsIgnoreCase("STEP"))
                    {
                        isStepType = true;
                    }

                    AddressInfo addresInfo;
                    if (this.addressManager != null && this.addressManager.TryGetAddressInfoInTag(this.variable.Address, out addresInfo))
                    {
                        //位址可自動配置填入對像是ISP-FB只能保留系統自動分配的位址參照
                        if (!addresInfo.AutoAssignAddress && !isStepType)
                        {
                            this.variable.Address = string.Empty;
                        }
                    }
                    else if (!isStepType)
                    {
                        this.variable.Address = string.Empty;
                    }
                }
                else
                {
                    this.AddressIsEnabled = true;
                }
            }
            // Only function-block typed variables, or all derived types when DUTs are unsupported,
            // lose initial-value editing.
            if (isFbType)
            {
                this.InitialValueIsEnabled = false;
            }
            else
            {
                this.InitialValueIsEnabled = true;
            }
        }

        private void VariableQualifiers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Qualifier changes from undo, redo or other code update the check flags. RETAIN
                // also reruns ChangedAddress because address editing depends on it. Reset, Replace
                // and Move actions are not handled.
                if (e.NewItems.Contains(VarQualifier.RETAIN))
                {
                    this.RetainIsChecked = true;
                    this.ChangedAddress(this.variable.DataType);
                }
                if (e.NewItems.Contains(VarQualifier.STATIC))
                {
                    this.StaticIsChecked = true;
                }
                if (e.NewItems.Contains(VarQualifier.CONSTANT))
                {
                    this.ConstantIsChecked = true;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems.Contains(VarQualifier.RETAIN))
                {
                    this.RetainIsChecked = false;
                    this.ChangedAddress(this.variable.DataType);
                }
                if (e.OldItems.Contains(VarQualifier.STATIC))
                {
                    this.StaticIsChecked = false;
                }
                if (e.OldItems.Contains(VarQualifier.CONSTANT))
                {
                    this.ConstantIsChecked = false;
                }
            }
        }

        /// <summary>
        /// Only called for a name that is already taken. For example, with "Motor" and "Motor_1"
        /// taken, "Motor_1" is tried first, then "Motor_2", which is returned.
        /// </summary>
        private string GetDefaultVarName(string name)
        {
            int countNumber = 1;
            // This "Var_n" search always runs, but its result is used only when the name is empty.
            while (CheckNameDuplicated(this.GetDefaultVarNameNumber(countNumber.ToString()))) { countNumber++; }

            var maxLenName = 42;
            if (string.IsNullOrEmpty(name))
            {
                return this.GetDefaultVarNameNumber(countNumber.ToString());
            }
            else
            {
                countNumber = 1;
                while (CheckNameDuplicated(this.GetDuplicatedVarNameNumber(name, countNumber.ToString())))
                {
                    countNumber++;
                }

                // The limit is a byte count in Encoding.Default, so a multi-byte character uses
                // more than one. The base name is trimmed one character at a time until name plus
                // suffix fits, then the method runs again because the trimmed name may now clash.
                // For example, 41 single-byte characters plus "_1" make 43 bytes, so one character
                // is removed.
                if (Encoding.Default.GetByteCount(this.GetDuplicatedVarNameNumber(name, countNumber.ToString())) > maxLenName)
                {
                    while (Encoding.Default.GetByteCount(this.GetDuplicatedVarNameNumber(name, countNumber.ToString()))
                           > maxLenName)
                    {
                        name = name.Remove(name.Length - 1);
                    }
                    name = this.GetDefaultVarName(name);
                }
                else
                {
                    name = this.GetDuplicatedVarNameNumber(name, countNumber.ToString());
                }

                return name;
            }
        }

        private string GetDefaultVarNameNumber(string countNumber)
        {
            return "Var_" + countNumber;
        }

        private string GetDuplicatedVarNameNumber(string name, string countNumber)
        {
            return name + "_" + countNumber;
        }

        /// <summary>
        /// Existing direct children are disposed and cleared before rebuilding, so calling it again
        /// replaces the tree. The stage-2 flag reaches only the first level of struct members.
        /// </summary>
        public void CreateNodeList(bool isStructInitValueStage2 = false)
        {
            if (this.childItems == null)
            {
                this.childItems = new ObservableCollection<VariableModel>();
            }
            else
            {
                foreach (var item in this.childItems)
                {
                    item.Dispose();
                }
                this.childItems.Clear();
            }

            // The root's Source is set to its worksheet name; child Source paths and address
            // lookup keys are built from it.
            this.variable.Source = this.variable.VarWorkSheetName;
            //ArrayType: ArrayType內必有DerivedType或ElementaryType
            if (this.variable.DataType is ArrayType)
            {
                //1. 新增ArrayType Root節點
                //2. ArrayType節點內新增基礎型態節點
                this.AddArrayTypeChildItems(this, true);
            }
            else if (this.variable.DataType is DerivedType)
            {
                this.AddDerivedTypeChildItems(this, true, isStructInitValueStage2);
            }
        }

        private void AddArrayTypeChildItems(VariableModel node, bool isMainNode)
        {

            // A root row reads its own Variable; nested calls read the node passed in, which is a
            // child row.
            string name = isMainNode ? this.variable.Name : node.variable.Name;

            ArrayType arrayType = isMainNode ? this.variable.DataType as ArrayType : node.variable.DataType as ArrayType;
            // One, two or three dimensions get element rows; other dimension counts add none.
            if (arrayType.DimensionList.Count == 1)
            {
                for (int i_1 = arrayType.DimensionList[0].Lower; i_1 <= arrayType.DimensionList[0].Upper; i_1++)
                {
                    // Each element row gets its own deep copy of the base type and the first scope
                    // in varScopeList, so that list must not be empty. For example, Buf of ARRAY
                    // [0..2] OF INT on sheet "Main" gets Buf[0], Buf[1] and Buf[2], looked up as
                    // "Main.Buf[0]" and so on.
                    VariableModel assistTreeListNode = new VariableModel(
                        new Variable(name + "[" + i_1.ToString() + "]", arrayType.BaseType.DeepCopy(), this.varScopeList.First()),
                            this.variableOptionManager, this.varScopeList, this.isSFC, this.arrayBaseTypeList, this.isFB, this.isFunction, this.currentVarWorkSheet, this.varTypeChecker,
                            this.addressManager, CheckNameDuplicated, this.refreshAddressFunction, this.deviceInfoObject, this.project, this.varTypeParser, this.varNameChecker, this.refreshAddress, this.variables, this.varAddressManager, this.varSubCmtManager, this.keyWordManager);

                    assistTreeListNode.ParentItem = node;
                    assistTreeListNode.Variable.Source = node.Variable.Source;
                    // Element addresses are looked up only while the root row's address passes
                    // IsValidAddress; an empty root address also passes.
                    if (this.CheckRootNodeAddress(assistTreeListNode))
                    {
                        string searchSource = node.Variable.Source + "." + node.Name + "[" + i_1.ToString() + "]";
                        string strAddress;
                        if (this.varAddressManager.TryGetVarAddressWithSourceAndVarName(searchSource ?? string.Empty, out strAddress))
                        {
                            this.SetChildNodeAddress(assistTreeListNode, strAddress);
                        }
                    }

                    node.SetChildItem(assistTreeListNode);
                    if (arrayType.BaseType is DerivedType)
                    {
                        this.AddDerivedTypeChildItems(assistTreeListNode, false, false);
                    }
                }
            }
            else if (arrayType.DimensionList.Count == 2)
            {
                // Rows run in row-major order, the first index outermost; ranges [0..1] and [0..2]
                // give six children, from [0, 0] to [1, 2]. The separator is a comma and a space,
                // and lookup keys use the same text.
                for (int i_1 = arrayType.DimensionList[0].Lower; i_1 <= arrayType.DimensionList[0].Upper; i_1++)
                {
                    for (int i_2 = arrayType.DimensionList[1].Lower; i_2 <= arrayType.DimensionList[1].Upper; i_2++)
                    {
                        VariableModel assistTreeListNode = new VariableModel(
                            new Variable(name + "[" + i_1.ToString() + ", " + i_2.ToString() + "]", arrayType.BaseType.DeepCopy(), this.varScopeList.First()),
                            this.variableOptionManager, this.varScopeList, this.isSFC, this.arrayBaseTypeList, this.isFB, this.isFunction, this.currentVarWorkSheet, this.varTypeChecker,
                            this.addressManager, CheckNameDuplicated, this.refreshAddressFunction, this.deviceInfoObject, this.project, this.varTypeParser, this.varNameChecker, this.refreshAddress, this.variables, this.varAddressManager, this.varSubCmtManager, this.keyWordManager);

                        assistTreeListNode.ParentItem = node;
                        assistTreeListNode.Variable.Source = node.Variable.Source;
                        if (this.CheckRootNodeAddress(assistTreeListNode))
                        {
                            string searchSource = node.Variable.Source + "." + node.Name + "[" + i_1.ToString() + ", " + i_2.ToString() + "]";
                            string strAddress;
                            if (this.varAddressManager.TryGetVarAddressWithSourceAndVarName(searchSource ?? string.Empty, out strAddress))
                            {
                                this.SetChildNodeAddress(assistTreeListNode, strAddress);
                            }
                        }

                        node.SetChildItem(assistTreeListNode);
                        if (arrayType.BaseType is DerivedType)
                        {
                            this.AddDerivedTypeChildItems(assistTreeListNode, false, false);
                        }
                    }
                }
            }
            else if (arrayType.DimensionList.Count == 3)
            {
                // Same pattern for three dimensions; the row count is the product of the three
                // range lengths.
                for (int i_1 = arrayType.DimensionList[0].Lower; i_1 <= arrayType.DimensionList[0].Upper; i_1++)
                {
                    for (int i_2 = arrayType.DimensionList[1].Lower; i_2 <= arrayType.DimensionList[1].Upper; i_2++)
                    {
                        for (int i_3 = arrayType.DimensionList[2].Lower; i_3 <= arrayType.DimensionList[2].Upper; i_3++)
                        {
                            VariableModel assistTreeListNode = new VariableModel(
                                new Variable(name + "[" + i_1.ToString() + ", " + i_2.ToString() + ", " + i_3.ToString() + "]", arrayType.BaseType.DeepCopy(), this.varScopeList.First()),
                                this.variableOptionManager, this.varScopeList, this.isSFC, this.arrayBaseTypeList, this.isFB, this.isFunction, this.currentVarWorkSheet, this.varTypeChecker,
                                this.addressManager, CheckNameDuplicated, this.refreshAddressFunction, this.deviceInfoObject, this.project, this.varTypeParser, this.varNameChecker, this.refreshAddress, this.variables, this.varAddressManager, this.varSubCmtManager, this.keyWordManager);

                            assistTreeListNode.ParentItem = node;
                            assistTreeListNode.Variable.Source = node.Variable.Source;
                            if (this.CheckRootNodeAddress(assistTreeListNode))
                            {
                                string searchSource = node.Variable.Source + "." + node.Name + "[" + i_1.ToString() + ", " + i_2.ToString() + ", " + i_3.ToString() + "]";
                                string strAddress;
                                if (this.varAddressManager.TryGetVarAddressWithSourceAndVarName(searchSource ?? string.Empty, out strAddress))
                                {
                                    this.SetChildNodeAddress(assistTreeListNode, strAddress);
                                }
                            }

                            node.SetChildItem(assistTreeListNode);
                            if (arrayType.BaseType is DerivedType)
                            {
                                this.AddDerivedTypeChildItems(assistTreeListNode, false, false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 添加子節點
        /// </summary>
        /// <param name="node">被添加子節點的節點</param>
        /// <param name="isMainNode">是否為根節點</param>
        /// <param name="isStructInitValueStage2">是否為Struct初始化第二階段</param>
        private void AddDerivedTypeChildItems(VariableModel node, bool isMainNode, bool isStructInitValueStage2 = false)
        {
            // Arrays reach this method as struct or FB members, and are expanded as arrays.
            if (node.Variable.DataType is ArrayType)
            {
                this.AddArrayTypeChildItems(node, isMainNode);
            }
            else if (node.Variable.DataType is DerivedType)
            {
                //獲取DUT
                var dutTypeOfDut = this.dutManager.DataTypeList.Where(dut => dut.Name.Equals(node.Variable.DataType.ToString()));
                //獲取QFB
                var fbTypeOfFbPou = this.pouManager.GetFbPouList().Where(fb => fb.Name.Equals(node.Variable.DataType.ToString()));

                if (dutTypeOfDut.Any())
                {
                    DataType dut = this.ReturnDataType(node.Variable.DataType as DerivedType);
                    // Only struct and union DUTs get member rows; enums, aliases and other DUT
                    // kinds add none.
                    if (dut != null && (dut.BaseType is StructType || dut.BaseType is UnionType))
                    {
                        this.SetStructOrUnionOrFbDerivedTypeChildItems(dut, node, isMainNode, false, isStructInitValueStage2);
                    }
                }
                else if (fbTypeOfFbPou.Any())
                {
                    this.SetStructOrUnionOrFbDerivedTypeChildItems(null, node, isMainNode, true, isStructInitValueStage2);
                }
            }
        }

        /// <summary>
        /// 添加子節點_類型為Struct、Union或FB
        /// </summary>
        /// <param name="dataType">Dut類型資料</param>
        /// <param name="node">被添加子節點的節點</param>
        /// <param name="isMainNode">是否為根節點</param>
        /// <param name="isFbPou">是否為FB</param>
        /// <param name="isStructInitValueStage2">是否為Struct初始化第二階段</param>
        private void SetStructOrUnionOrFbDerivedTypeChildItems(DataType dataType, VariableModel node, bool isMainNode, bool isFbPou, bool isStructInitValueStage2 = false)
        {
            ObservableCollection<Variable> structOrUnionOrFbVariableWorkSheet;
            if (isFbPou)
            {
                POU fb;
                // The array case looks the POU up by the base type's name, so it also serves a
                // node whose type is an array of a function block.
                if (node.Variable.DataType is ArrayType)
                {
                    if (this.pouManager.TryGetFbPouByName(((node.Variable.DataType as ArrayType).BaseType).ToString(), out fb))
                    {
                        // A function block with an empty interface worksheet yields null and so no
                        // member rows.
                        structOrUnionOrFbVariableWorkSheet = fb.PouInterface.GetVarWorkSheet().VariableWorkSheet.Count() > 0 ? fb.PouInterface.GetVarWorkSheet().VariableWorkSheet : null;
                    }
                    else
                    {
                        structOrUnionOrFbVariableWorkSheet = null;
                    }
                }
                else if (this.pouManager.TryGetFbPouByName(node.Variable.DataType.ToString(), out fb))
                {
                    structOrUnionOrFbVariableWorkSheet = fb.PouInterface.GetVarWorkSheet().VariableWorkSheet.Count() > 0 ? fb.PouInterface.GetVarWorkSheet().VariableWorkSheet : null;
                }
                else
                {
                    structOrUnionOrFbVariableWorkSheet = null;
                }
            }
            else
            {
                if (dataType != null)
                {
                    if (dataType.BaseType is StructType)
                    {
                        structOrUnionOrFbVariableWorkSheet = (dataType.BaseType as StructType).StructBody;
                    }
                    else
                    {
                        structOrUnionOrFbVariableWorkSheet = (dataType.BaseType as UnionType).UnionBody;
                    }
                }
                else
                {
                    structOrUnionOrFbVariableWorkSheet = null;
                }
            }

            if (structOrUnionOrFbVariableWorkSheet != null)
            {
                foreach (Variable variableItem in structOrUnionOrFbVariableWorkSheet)
                {
                    // In the second stage of struct initialisation, members that are structs or
                    // unions, or arrays of them, are skipped. Their rows are neither built nor
                    // expanded.
                    if (isStructInitValueStage2)
                    {
                        DerivedType memberDerivedType = variableItem.DataType as DerivedType;
                        if (memberDerivedType != null)
                        {
                            if (this.project.IsStructDefined(memberDerivedType.Name) || this.project.IsUnionDefined(memberDerivedType.Name))
                            {
                                continue;
                            }
                        }
                        else
                        {
                            ArrayType memberArrayType = variableItem.DataType as ArrayType;
                            if (memberArrayType != null)
                            {
                                DerivedType memberBaseDerivedType = memberArrayType.BaseType as DerivedType;
                                if (memberBaseDerivedType != null && (this.project.IsStructDefined(memberBaseDerivedType.Name) || this.project.IsUnionDefined(memberBaseDerivedType.Name)))
                                {
                                    continue;
                                }
                            }
                        }
                    }

                    //陣列列表節點
                    VariableModel assistTreeListNode = new VariableModel(
                        new Variable(variableItem.Name, variableItem.DataType, this.varScopeList.First()),
                        this.variableOptionManager, this.varScopeList, this.isSFC, this.arrayBaseTypeList, this.isFB, this.isFunction, this.currentVarWorkSheet, this.varTypeChecker, 
                        this.addressManager, CheckNameDuplicated, this.refreshAddressFunction, this.deviceInfoObject, this.project, this.varTypeParser, this.varNameChecker, this.refreshAddress, this.variables, this.varAddressManager, this.varSubCmtManager, this.keyWordManager);

                    //設置其父物件
                    assistTreeListNode.ParentItem = node;
                    // The Source path grows by one segment per level. For example, member Speed of
                    // root Cfg on sheet "Main" gets Source "Main.Cfg" and is looked up as
                    // "Main.Cfg.Speed"; elements of member array Pos are looked up as
                    // "Main.Cfg.Pos[0]".
                    assistTreeListNode.Variable.Source = node.Variable.Source + "." + node.Name;
                    if (this.CheckRootNodeAddress(assistTreeListNode))
                    {
                        string searchSource;
                        if (isMainNode)
                        {
                            searchSource = assistTreeListNode.Variable.Source + "." + variableItem.Name;
                        }
                        else
                        {
                            searchSource = assistTreeListNode.Variable.Source + "." + assistTreeListNode.Name;
                        }

                        string strAddress;
                        // Found addresses are applied only to members that are neither derived nor
                        // arrays; those get addresses through their own children.
                        if (this.varAddressManager.TryGetVarAddressWithSourceAndVarName(searchSource ?? string.Empty, out strAddress)
                            && !(variableItem.DataType is DerivedType) && !(variableItem.DataType is ArrayType))
                        {
                            this.SetChildNodeAddress(assistTreeListNode, strAddress);
                        }
                    }

                    if (isMainNode)
                    {
                        // For the root, node and this are the same row, so this matches
                        // node.SetChildItem.
                        this.childItems.Add(assistTreeListNode);
                    }
                    else
                    {
                        node.SetChildItem(assistTreeListNode);
                    }

                    // Recursion has no depth limit; nesting ends where a member type has no
                    // struct, union, FB or array expansion.
                    this.AddDerivedTypeChildItems(assistTreeListNode, false, false);
                }
            }
        }

        private bool CheckRootNodeAddress(VariableModel childNode)
        {
            VariableModel rootNode;
            this.GetRootNode(childNode, out rootNode);
            // Uses the root's Address getter, which reads as empty for system-allocated addresses,
            // so those roots also allow child lookups.
            return (rootNode != null) && this.IsValidAddress((rootNode.Variable.DataType), rootNode.Address);
        }

        private void GetRootNode(VariableModel curNode, out VariableModel rootNode)
        {
            if (curNode.ParentItem != null)
            {
                this.GetRootNode(curNode.ParentItem, out rootNode);
            }
            else
            {
                rootNode = curNode;
            }
        }

        private bool IsValidAddress(BaseType type, string address)
        {
            bool result = true;
            // An empty address counts as valid. A non-empty one must be keyable by the user, be
            // within device range, suit the data type, and pass the 16-bit alignment check.
            if (!string.IsNullOrEmpty(address))
            {
                if (!this.addressManager.IsValidUserKeyinVarAddressInTag(address, false)
                    || this.addressManager.IsDeviceOutOfRange(address, type, false)
                    || !this.varTypeChecker.IsValidDataTypeAddressInVarTable(type, address, this.currentVarWorkSheet)
                    || !this.varTypeChecker.IsValidAlign16BitAddress(type, address, this.currentVarWorkSheet))
                {
                    return false;
                }
            }
            return result;
        }

        private void SetChildNodeAddress(VariableModel childNode, string address)
        {
            BaseType dataType = childNode.Variable.DataType;
            if (this.IsValidAddress(dataType, address))
            {
                // Written straight to the child Variable only when valid for the child's own type;
                // invalid addresses are dropped silently.
                childNode.Variable.Address = address;
            }
        }

        /// <summary>
        /// 回傳dut型態的DataType
        /// </summary>
        /// <param name="derivedType"></param>
        /// <returns></returns>
        public DataType ReturnDataType(DerivedType derivedType)
        {
            DataType result;
            // Looks the DUT up by the type's text; returns null when no DUT of that name exists.
            if (this.dutManager.TryGetDut(derivedType.ToString(), out result))
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// 觸發初始值與Address按鈕的PropertyIsVisible
        /// </summary>
        public void RaisePropertyIsAddressButtonVisible()
        {
            this.RaisePropertyChanged("IsAddressButtonVisible");
            this.RaisePropertyChanged("IsInitialValueButtonVisible");
        }

        /// <summary>
        /// 增加子節點
        /// </summary>
        /// <param name="item"></param>
        public void SetChildItem(VariableModel item)
        {
            // Adds without checking for duplicates; the caller owns the item's disposal through
            // this row.
            this.childItems.Add(item);
        }

        /// <summary>
        /// 清除子項目
        /// </summary>
        public void DisposeChildItems()
        {
            // Disposes direct children but leaves them in the collection; CreateNodeList clears
            // them itself on rebuild.
            if (this.childItems?.Any() == true)
            {
                foreach (var item in this.childItems)
                {
                    item.Dispose();
                }
            }
        }

        public void Dispose()
        {
            // Unsubscribes from the Variable currently held and from the language manager; child
            // rows are not disposed here.
            this.variable.PropertyChanged -= Variable_PropertyChanged;
            this.variable.VariableQualifiers.CollectionChanged -= VariableQualifiers_CollectionChanged;
            UIFrameworkManager.LanguageManager.LanguageChanged -= this.LanguageManager_LanguageChanged;
        }

        /// <summary>
        /// 針對Var name的修改，做相依的變數RefactorRename
        /// </summary>
        /// <param name="value">value</param>
        private void SetVariableName(string value)
        {
            // With no undo manager the name is written directly and the refactoring flag is left
            // as it is.
            if (this.UndoableActionManager != null)
            {
                // With automatic refactoring turned on in settings, every rename is marked for
                // refactoring without asking.
                if (VariableTableSettingOption.Instance().IsVariableTableAutoRefactoringRename == true)
                {
                    this.variable.IsNeedRefactoringRename = true;
                    this.UndoableActionManager.RecordAction(new SetNameUndoableAction(() => this.FocusView, this.variable, value) { VarSubCmtManager = varSubCmtManager });
                }
                else
                {
                    // If the shell does not offer the refactoring-rename feature, no rename is
                    // recorded and the Name setter's notification shows the old name again.
                    if (IoC.Get<IShell>() is IVarRefactoringRenameFunc shell)
                    {
                        // A stored "do not ask" preference decides the flag: automatic refactoring
                        // sets it true, the other choice sets it false.
                        if (shell.DoNotAskRefactoringRename != VarRefactoringRenameState.AskEveryTime)
                        {
                            this.variable.IsNeedRefactoringRename = shell.DoNotAskRefactoringRename == VarRefactoringRenameState.DonotAskAndAutoRefactoring;
                            this.UndoableActionManager.RecordAction(new SetNameUndoableAction(() => this.FocusView, this.variable, value) { VarSubCmtManager = varSubCmtManager });
                        }
                        else
                        {
                            bool isVariableChange = false;
                            bool isNeedChangeAll = false;

                            RefactoringRenameCheckView view = new RefactoringRenameCheckView();
                            PopupWindowView window = new PopupWindowView
                            {
                                Title = IoC.Get<ILanguageManager>().GetString("PRG_VAR_REFACTORING_RENAME_TITLE"),
                                Content = view,
                                SizeToContent = SizeToContent.Height,
                                Width = 600.0,
                                Owner = Application.Current.MainWindow,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                ShowIcon = false
                            };

                            RefactoringRenameCheckViewModel viewModel = new RefactoringRenameCheckViewModel();
                            
                            // Confirm renames and refactors references, Deny renames only, and
                            // Cancel or closing the window keeps the old name; Option opens the
                            // option view without closing the dialog.
                            viewModel.Confirmed += (s, vme) =>
                            {
                                window.Close();
                                isVariableChange = true;
                                isNeedChangeAll = true;
                            };

                            viewModel.Deny += (s, vme) =>
                            {
                                window.Close();
                                isVariableChange = true;
                            };

                            viewModel.Cancel += (s, vme) =>
                            {
                                window.Close();
                            };

                            viewModel.Option += (s, vme) =>
                            {
                                shell.ShowOptionView(window);
                            };

                            viewModel.OldName = this.variable.Name;
                            viewModel.NewName = value;

                            window.DataContext = viewModel;

                            // Modal, so the flags set by the handlers are final when it returns.
                            window.ShowDialog();

                            if (isVariableChange)
                            {
                                if (isNeedChangeAll)
                                {
                                    this.variable.IsNeedRefactoringRename = true;
                                }
                                else
                                {
                                    this.variable.IsNeedRefactoringRename = false;
                                }

                                this.UndoableActionManager.RecordAction(new SetNameUndoableAction(() => this.FocusView, this.variable, value) { VarSubCmtManager = varSubCmtManager });
                            }
                        }
                    }
                }
            }
            else
            {
                this.variable.Name = value;
            }
        }

        private string GetStringLimit(string str, ref int avaiLen)
        {
            // Truncated text keeps avaiLen characters plus "..."; a negative budget truncates to
            // "..." alone. The budget is then reduced by the returned length, ellipsis included,
            // and can go negative.
            if (str.Length > avaiLen)
            {
                str = str.Substring(0, Math.Max(0, avaiLen)) + "...";
            }
            avaiLen -= str.Length;
            return str;
        }
        /// <summary>
        /// Raised by the FocusView getter with null arguments.
        /// </summary>
        public event EventHandler FocusViewEvent;
    }
}
