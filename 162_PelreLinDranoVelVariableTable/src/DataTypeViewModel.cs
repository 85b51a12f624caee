/*
 * Backs the dialog that edits one variable's data type by choosing between four sub-views: base
 * type, array, function block and data unit type. The constructor builds a view model for each
 * sub-view, records whether the context is a worksheet object or a table name string, and then
 * reads the variable's current type to preselect the matching sub-view and its fields. ContentView
 * holds the active sub-view; RadioEnum switches it, and CanConfirmExecute and OnConfirm both
 * dispatch on it. On confirm, the chosen type is recorded through the UndoableActionManager when
 * there is one and is otherwise assigned directly. IsRefTo is then synced to the checkbox and
 * DataTypeChangedEvent is raised. Confirmed follows unless an array of more than 10000 elements
 * was rejected.
 */
namespace PelreLin.DranoVel.VariableTable
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text.RegularExpressions;
    using PelreLin.DranoVel.Programming.Project.Library;
    using PelreLin.DranoVel.Programming.Project.Type;
    using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
    using PelreLin.DranoVel.Tag;
    using PelreLin.DranoVel.Tag.Parser;
    using PelreLin.DranoVel.Tag.Type;
    using PelreLin.DranoVel.Undo;
    using PelreLin.DranoVel.Undo.UndoableAction;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using PelreLin.DranoVel.VariableTable.Undo;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// State shared across calls is the variable being edited and arrayCount, which OnConfirm
    /// resets and SetArrayType fills in.
    /// </summary>
    public class DataTypeViewModel : ViewModelBase
    {
        private Variable variable;
        private POU pou;
        private ICommand confirmCommand;
        private ICommand cancelCommand;
        /// <summary>
        /// May be null; each Set* method then assigns variable.DataType directly instead of
        /// recording a SetVarTypeUndoableAction.
        /// </summary>
        private UndoableActionManager undoableActionManager;
        private VarTypeParser varTypeParser;

        private IVariableOptionManager variableOptionManager;

        /// <summary>
        /// At most one of currentVarWorkSheet and selectedObject is set by the constructor. The
        /// Is*VarWorkSheet checks try the worksheet object first and fall back to the table name
        /// string.
        /// </summary>
        private VarWorkSheet currentVarWorkSheet;

        private string selectedObject;

        /// <summary>
        /// Each sub-view is created once with its field and keeps its view model for the dialog's
        /// lifetime, so switching radio buttons back and forth keeps what was entered in each.
        /// </summary>
        private BaseTypeView baseTypeView = new BaseTypeView();

        private ArrayTypeView arrayTypeView = new ArrayTypeView();

        private FbView fbView = new FbView();

        private DutView dutView = new DutView();

        private ObservableCollection<POU> fbPouList;

        private ProgrammingLibraryManager programmingLibraryManager;

        /// <summary>
        /// Element count of the last array checked by SetArrayType. It stays 0 when no size check
        /// ran, and OnConfirm only raises Confirmed while it is at most 10000.
        /// </summary>
        private int? arrayCount = 0;

        /// <summary>
        /// varWorkSheet is either a VarWorkSheet or a string naming a tag table. The
        /// DataTypeChangedEvent handler passed in is subscribed to this instance's event.
        /// </summary>
        public DataTypeViewModel(Variable variable, ObservableCollection<string> typeList, ObservableCollection<BaseType> arrayBaseTypeList, ObservableCollection<POU> fbPouList, ObservableCollection<DataType> dataTypeList, POU pou, UndoableActionManager undoableActionManager, IVariableOptionManager variableOptionManager, ItemChangedEventHandler DataTypeChangedEvent, object varWorkSheet, VarTypeParser varTypeParser, ProgrammingLibraryManager programmingLibraryManager)
        {
            this.programmingLibraryManager = programmingLibraryManager;
            this.variable = variable;
            this.pou = pou;
            this.fbPouList = fbPouList;
            this.undoableActionManager = undoableActionManager;
            this.variableOptionManager = variableOptionManager;
            this.fbView.DataContext = new FbViewModel(variableOptionManager, fbPouList, pou, programmingLibraryManager);
            this.dutView.DataContext = new DutViewModel(dataTypeList, programmingLibraryManager);
            this.DataTypeChangedEvent += DataTypeChangedEvent;
            this.varTypeParser = varTypeParser;

            // Any other object leaves selectedObject null, since the as-cast yields null.
            if (varWorkSheet is VarWorkSheet)
            {
                this.currentVarWorkSheet = varWorkSheet as VarWorkSheet;
            }
            else
            {
                this.selectedObject = varWorkSheet as string;
            }

            // Copied into a new collection so the filtering below does not change the caller's
            // typeList.
            var baseTypeList = new ObservableCollection<string>(typeList);
            // When REF_TO is offered as a checkbox, the REF_TO entries are dropped from the list;
            // SetBaseType adds the prefix back from RefToIsChecked.
            if (variableOptionManager.CanDataTypeSupportRefTo)
            {
                baseTypeList = new ObservableCollection<string>(baseTypeList.Where(i => !i.StartsWith("REF_TO ")).ToList());
            }

            this.baseTypeView.DataContext = new BaseTypeViewModel(variableOptionManager, baseTypeList);
            // Must run after the worksheet fields are set, because GetArrayBaseTypeList and
            // DerivedTypeIsVisible inspect them.
            this.arrayTypeView.DataContext = new ArrayTypeViewModel(GetArrayBaseTypeList(arrayBaseTypeList), variableOptionManager, dataTypeList, fbPouList, this.DerivedTypeIsVisible, this.varTypeParser);

            // Contains is a case-sensitive substring test on the displayed class string, so any
            // class text holding RETAIN matches.
            if (variable.ShowVarClassString.Contains("RETAIN") || this.IsCGlobalVarWorkSheet)
            {
                this.RetainIsCheckedFbIsEnabled = false;
            }

            // The base type view is the default. InitialDataType replaces it when the variable
            // already has a type, and it stays active if the derived-type lookup finds no match.
            this.ContentView = this.baseTypeView;
            (this.baseTypeView.DataContext as BaseTypeViewModel).ClickArrayType += this.DataTypeViewModel_ClickArrayType;
            if (variable.DataType != null)
            {
                if (variable.DataType.IsRefTo)
                {
                    // Set before InitialDataType. The setter also pushes the flag into the array
                    // view model, which is why that view model is created earlier.
                    this.RefToIsChecked = true;
                }

                this.InitialDataType(fbPouList, dataTypeList);
            }
        }

        public event EventHandler Confirmed;

        public event EventHandler Cancel;

        public event ItemChangedEventHandler DataTypeChangedEvent;

        public event EventHandler FocusViewEvent;

        /// <summary>
        /// Table names are matched with case-sensitive Equals; a given worksheet object decides
        /// alone.
        /// </summary>
        public bool IsEipVarWorkSheet
        {
            get
            {
                if (this.currentVarWorkSheet != null)
                {
                    return this.currentVarWorkSheet is EipGlobalVarWorkSheet;
                }
                else if (this.selectedObject != null)
                {
                    if (this.selectedObject.Equals("EIP_Produced_Tag_Table") || this.selectedObject.Equals("EIP_Consumed_Tag_Table"))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        public bool IsOpcuaVarWorkSheet
        {
            get
            {
                if (this.currentVarWorkSheet != null)
                {
                    return this.currentVarWorkSheet is OpcuaGlobalVarWorkSheet;
                }
                else if (this.selectedObject != null)
                {
                    if (this.selectedObject.Equals("OPC UA_Tag_Table"))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Unlike the other two checks, a worksheet object of another kind does not stop the name
        /// test. However, selectedObject is null whenever a worksheet object was given.
        /// </summary>
        public bool IsCGlobalVarWorkSheet
        {
            get
            {
                if (this.currentVarWorkSheet is CGlobalVarWorkSheet)
                {
                    return true;
                }
                else if (this.selectedObject?.Equals("C_Tag_Table") == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Inside a function block, visibility depends on the selected table name, DUT support and
        /// variable scope. Elsewhere, it depends only on the kind of tag table.
        /// </summary>
        public bool FbIsVisible
        {
            get
            {
				if (pou != null && pou.PouType== Programming.Project.Type.PouType.FUNCTION_BLOCK)
                {
                    if (this.selectedObject != null && !this.variableOptionManager.HasDut && this.fbPouList.Count() > 0)
                    {
                        // Hidden when the selected name is itself one of the function blocks in
                        // fbPouList.
                        return !this.fbPouList.Where(pou => pou.Name.Equals(this.selectedObject)).Any();
                    }
                    else
                    {
                        // Otherwise FB-typed members are allowed only for VAR-scope variables, and
                        // only when the option manager supports FB types inside FBs.
                        if (this.variable.VariableClass != VarScope.VAR)
                        {
                            return false;
                        }
                        else
                        {
                            return this.variableOptionManager.SupportFbTypeInFb;
                        }
                    }
                }
                else
                {
                    // Outside a function block, FB types are offered everywhere except EIP, OPC UA
                    // and C tag tables.
                    return (!this.IsEipVarWorkSheet && !this.IsOpcuaVarWorkSheet && !this.IsCGlobalVarWorkSheet);
                }
            }
        }

        public bool DerivedTypeIsVisible
        {
            get
            {
                return this.variableOptionManager.HasDut && !this.IsEipVarWorkSheet && !this.IsOpcuaVarWorkSheet && !this.IsCGlobalVarWorkSheet;
            }
        }

        public bool RetainIsCheckedFbIsEnabled { get; set; } = true;

        /// <summary>
        /// Selecting a radio value swaps ContentView to the matching pre-built view; any other enum
        /// value leaves ContentView unchanged.
        /// </summary>
        public DataTypeRadioEnum RadioEnum
        {
            get
            {
                return this.GetProperty(() => this.RadioEnum);
            }
            set
            {
                this.SetProperty(() => this.RadioEnum, value);
                if (this.RadioEnum == DataTypeRadioEnum.BaseType)
                {
                    this.ContentView = this.baseTypeView;
                }
                else if (this.RadioEnum == DataTypeRadioEnum.ArrayType)
                {
                    this.ContentView = this.arrayTypeView;
                }
                else if (this.RadioEnum == DataTypeRadioEnum.FbType)
                {
                    this.ContentView = this.fbView;
                }
                else if (this.RadioEnum == DataTypeRadioEnum.DutType)
                {
                    this.ContentView = this.dutView;
                }
            }
        }

        public bool RefToIsVisible
        {
            get
            {
                return this.variableOptionManager.CanDataTypeSupportRefTo;
            }
        }

        public bool RefToIsChecked
        {
            get
            {
                return this.GetProperty(() => this.RefToIsChecked);
            }
            set
            {
                // Keeps the array view model's flag in step, so arrayTypeView.DataContext must
                // already be set when this runs.
                this.SetProperty(() => this.RefToIsChecked, value);
                (this.arrayTypeView.DataContext as ArrayTypeViewModel).RefToIsChecked = value;
            }
        }

        public object ContentView
        {
            get
            {
                return this.GetProperty(() => this.ContentView);
            }
            set
            {
                this.SetProperty(() => this.ContentView, value);
            }
        }

        public ICommand ConfirmCommand
        {
            get
            {
                // Created lazily on first read and cached. CanConfirmExecute decides whether the
                // active sub-view has a valid selection.
                return this.confirmCommand ?? (this.confirmCommand = DelegateCommandFactory.Create(this.OnConfirm, this.CanConfirmExecute));
            }
        }

        /// <summary>
        /// Delegates to the view model of whichever sub-view ContentView holds; returns true if it
        /// holds none of the four.
        /// </summary>
        private bool CanConfirmExecute()
        {
            bool isEnabled = true;

            if (this.ContentView == this.baseTypeView)
            {
                isEnabled = (this.baseTypeView.DataContext as BaseTypeViewModel).CanConfirmExecute();
            }
            else if (this.ContentView == this.arrayTypeView)
            {
                isEnabled = (this.arrayTypeView.DataContext as ArrayTypeViewModel).CanConfirmExecute();
            }
            else if (this.ContentView == this.fbView)
            {
                isEnabled = (this.fbView.DataContext as FbViewModel).CanConfirmExecute();
            }
            else if (this.ContentView == this.dutView)
            {
                isEnabled = (this.dutView.DataContext as DutViewModel).CanConfirmExecute();
            }

            return isEnabled;
        }

        public ICommand CancelCommand
        {
            get
            {
                return this.cancelCommand ?? (this.cancelCommand = DelegateCommandFactory.Create(this.OnCancel, true));
            }
        }

        //To set focus to the view
        public bool FocusView
        {
            // Reading the getter raises FocusViewEvent with null sender and args and returns true.
            // The undo actions below receive a lambda that reads it.
            get
            {
                this.FocusViewEvent?.Invoke(null, null);
                return true;
            }
        }

        /// <summary>
        /// Picks the sub-view from the runtime class of the current data type. ElementaryType,
        /// ArrayType and DerivedType are tested in that order, and anything else falls back to the
        /// base view.
        /// </summary>
        private void InitialDataType(ObservableCollection<POU> fbPouList, ObservableCollection<DataType> dataTypeList)
        {
            if (this.variable.DataType is ElementaryType)
            {
                this.InitialElementaryType();
            }
            else if (this.variable.DataType is ArrayType)
            {
                this.InitialArrayType();
            }
            else if (this.variable.DataType is DerivedType)
            {
                this.InitialDerivedType(fbPouList, dataTypeList);
            }
            else
            {
                this.RadioEnum = DataTypeRadioEnum.BaseType;
                this.ContentView = this.baseTypeView;
            }
        }

        /// <summary>
        /// Strings, REF_TO types and other elementary types are each mapped to a base-type
        /// selection, and STRING also carries its length.
        /// </summary>
        private void InitialElementaryType()
        {
            this.RadioEnum = DataTypeRadioEnum.BaseType;
            this.ContentView = this.baseTypeView;
            var itemView = (this.ContentView as BaseTypeView).DataContext as BaseTypeViewModel;

            if (this.variable.DataType is StringType)
            {
                // A positive length is copied to the view. Otherwise the stored length is
                // normalised to 0 and a DataType change is raised on the variable, leaving the
                // view's Length as it was.
                if ((this.variable.DataType as StringType).Length > 0)
                {
                    itemView.Length = (this.variable.DataType as StringType).Length;
                }
                else
                {
                    (this.variable.DataType as StringType).Length = 0;
                    this.variable.RaiseProperty("DataType");
                }

                itemView.SelectedBaseType = "STRING";
            }
            else if (Regex.Match(this.variable.DataType.ToString(), @"^REF_TO\ ", RegexOptions.IgnoreCase).Success)
            {
                if (this.variable.DataType.ToString().Length >= 7)
                {
                    var refToName = this.variable.DataType.ToString().Substring(7);
                    itemView.SelectedBaseType = refToName;
                }
            }
            else
            {
                itemView.SelectedBaseType = this.variable.DataType.ToString();
            }
        }

        /// <summary>
        /// Copies up to three dimensions' bounds and the element type into the array view model,
        /// then the REF_TO flag.
        /// </summary>
        private void InitialArrayType()
        {
            this.RadioEnum = DataTypeRadioEnum.ArrayType;
            this.ContentView = this.arrayTypeView;
            ArrayType baseArrayType = this.variable.DataType as ArrayType;
            var arrayTypeViewModel = (this.ContentView as ArrayTypeView).DataContext as ArrayTypeViewModel;
            // An array with no dimensions only gets its REF_TO flag copied below.
            if (baseArrayType.DimensionList.Count > 0)
            {
                arrayTypeViewModel.DimensionOneUpper = baseArrayType.DimensionList[0].Upper;
                // When arrays are limited to one dimension, only the first dimension's upper bound
                // is copied, and the other bounds keep the view model's values.
                if (!this.variableOptionManager.IsArrayOnlyForDimensionOne)
                {
                    arrayTypeViewModel.DimensionOneLower = baseArrayType.DimensionList[0].Lower;

                    if (baseArrayType.DimensionList.Count > 1)
                    {
                        arrayTypeViewModel.DimensionTwoLower = baseArrayType.DimensionList[1].Lower;
                        arrayTypeViewModel.DimensionTwoUpper = baseArrayType.DimensionList[1].Upper;

                        if (baseArrayType.DimensionList.Count > 2)
                        {
                            arrayTypeViewModel.DimensionThreeLower = baseArrayType.DimensionList[2].Lower;
                            arrayTypeViewModel.DimensionThreeUpper = baseArrayType.DimensionList[2].Upper;
                        }
                    }
                }

                // A derived element type selects the derived radio by name, with any REF_TO prefix
                // stripped as in InitialElementaryType.
                if (baseArrayType.BaseType is DerivedType)
                {
                    if (Regex.Match((baseArrayType.BaseType as DerivedType).Name, @"^REF_TO\ ", RegexOptions.IgnoreCase).Success)
                    {
                        if ((baseArrayType.BaseType as DerivedType).Name.Length >= 7)
                        {
                            var refToName = (baseArrayType.BaseType as DerivedType).Name.Substring(7);
                            arrayTypeViewModel.SelectedDerivedType = refToName;
                        }
                    }
                    else
                    {
                        arrayTypeViewModel.SelectedDerivedType = (baseArrayType.BaseType as DerivedType).Name;
                    }

                    arrayTypeViewModel.RadioEnum = DataTypeRadioEnum.DerivedType;
                }
                else
                {
                    // Non-derived element types are looked up by their text. If the parser knows
                    // no such type, SelectedBaseType is left unchanged, but the base-type radio is
                    // still selected.
                    if (this.varTypeParser.TryGetVariableTableType(baseArrayType.BaseType.ToString(), out BaseType varType))
                    {
                        arrayTypeViewModel.SelectedBaseType = varType;
                    }

                    arrayTypeViewModel.RadioEnum = DataTypeRadioEnum.BaseType;
                }
            }

            arrayTypeViewModel.RefToIsChecked = this.variable.DataType.IsRefTo;
        }

        /// <summary>
        /// A dotted name is split into a library namespace and a type name, so "Lib.Motor" gives
        /// "Lib" and "Motor". Only the first two parts are used, and any further dots are ignored.
        /// </summary>
        private void InitialDerivedType(ObservableCollection<POU> fbPouList, ObservableCollection<DataType> dataTypeList)
        {
            var type = (this.variable.DataType as DerivedType).Name;
            string libNameSpace = string.Empty;
            string derivedTypeName = string.Empty;

            if (type.Contains("."))
            {
                var tempText = type.Split('.');
                libNameSpace = tempText[0];
                derivedTypeName = tempText[1];
            }

            // Without a namespace, the name is looked up in the project's FB list first and then
            // in its data types; FB wins if both contain it.
            if (string.IsNullOrEmpty(libNameSpace))
            {
                IEnumerable<string> preFbPouNameList = fbPouList.Select(x => x.Name);
                IEnumerable<string> preDutDataTyprNameList = dataTypeList.Select(x => x.Name);
                if (preFbPouNameList.Contains(type))
                {
                    this.RadioEnum = DataTypeRadioEnum.FbType;
                    this.ContentView = this.fbView;
                    var itemView = (this.ContentView as FbView).DataContext as FbViewModel;
                    itemView.SetSelectTypeByName(type);
                }
                else if (preDutDataTyprNameList.Contains(type))
                {
                    this.RadioEnum = DataTypeRadioEnum.DutType;
                    this.ContentView = this.dutView;
                    var itemView = (this.ContentView as DutView).DataContext as DutViewModel;
                    itemView.SetSelectTypeByName(type);
                }
                else
                {
                    this.RadioEnum = DataTypeRadioEnum.BaseType;
                    this.ContentView = this.baseTypeView;
                    var itemView = (this.ContentView as BaseTypeView).DataContext as BaseTypeViewModel;
                    // Only STEP and REF_TO STEP, in any case, are preselected in the base view.
                    // Any other unmatched name leaves the base view's selection as it was.
                    if (type.ToUpper().Equals("STEP") || type.ToUpper().Equals("REF_TO STEP"))
                    {
                        itemView.SelectedBaseType = this.variable.DataType.ToString();
                    }
                }
            }
            else
            {
                // With a namespace, the library is found by exact namespace match. If no library
                // has it, nothing is changed and the base view set in the constructor stays
                // active.
                if (this.programmingLibraryManager.ProgrammingLibraryList.Count() > 0)
                {
                    var library = this.programmingLibraryManager.ProgrammingLibraryList.FirstOrDefault(projectLib => (projectLib).NameSpace.Equals(libNameSpace));
                    if (library != null)
                    {
                        IEnumerable<string> preFbPouNameList = library.Project.PouManager.GetFbPouList().Select(x => x.Name);
                        IEnumerable<string> preDutDataTyprNameList = library.Project.DutManager.DataTypeList.Select(x => x.Name);
                        // Same FB-then-DUT order as above, but searched in the library's own
                        // project, and the sub-view is told both namespace and name.
                        if (preFbPouNameList.Contains(derivedTypeName))
                        {
                            this.RadioEnum = DataTypeRadioEnum.FbType;
                            this.ContentView = this.fbView;
                            var itemView = (this.ContentView as FbView).DataContext as FbViewModel;
                            itemView.SetSelectTypeByName(libNameSpace, derivedTypeName);
                        }
                        else if (preDutDataTyprNameList.Contains(derivedTypeName))
                        {
                            this.RadioEnum = DataTypeRadioEnum.DutType;
                            this.ContentView = this.dutView;
                            var itemView = (this.ContentView as DutView).DataContext as DutViewModel;
                            itemView.SetSelectTypeByName(libNameSpace, derivedTypeName);
                        }
                        else
                        {
                            this.RadioEnum = DataTypeRadioEnum.BaseType;
                            this.ContentView = this.baseTypeView;
                            var itemView = (this.ContentView as BaseTypeView).DataContext as BaseTypeViewModel;
                            if (derivedTypeName.ToUpper().Equals("STEP") || derivedTypeName.ToUpper().Equals("REF_TO STEP"))
                            {
                                itemView.SelectedBaseType = this.variable.DataType.ToString();
                            }
                        }
                    }
                }
                else
                {
                    // With no libraries loaded, the same base-view fallback runs on the full
                    // dotted name.
                    this.RadioEnum = DataTypeRadioEnum.BaseType;
                    this.ContentView = this.baseTypeView;
                    var itemView = (this.ContentView as BaseTypeView).DataContext as BaseTypeViewModel;
                    if (type.ToUpper().Equals("STEP") || type.ToUpper().Equals("REF_TO STEP"))
                    {
                        itemView.SelectedBaseType = this.variable.DataType.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Raised from the base-type view model; it switches to the array sub-view and raises the
        /// ContentView change explicitly on top of the setter's notification.
        /// </summary>
        private void DataTypeViewModel_ClickArrayType(object sender, ItemChangedEventArgs e)
        {
            this.RadioEnum = DataTypeRadioEnum.ArrayType;
            this.ContentView = this.arrayTypeView;
            this.RaisePropertyChanged(() => this.ContentView);
        }

        /// <summary>
        /// Parses the selected base-type text into a type, applies the string length, and records
        /// or assigns it.
        /// </summary>
        private void SetBaseType()
        {
            var baseTypeView = (this.ContentView as BaseTypeView).DataContext as BaseTypeViewModel;

            if (this.undoableActionManager != null)
            {
                string dataTypeStr = baseTypeView.SelectedBaseType;
                // Only the undo path prefixes REF_TO to the text before parsing. Both paths then
                // rely on OnConfirm to set IsRefTo from the checkbox.
                if (this.RefToIsChecked)
                {
                    dataTypeStr = "REF_TO " + dataTypeStr;
                }

                // If the text does not parse, nothing is recorded and the variable keeps its type.
                if (this.varTypeParser.TryGetVariableTableType(dataTypeStr, out BaseType varType))
                {
                    // Length is set on the DeepCopy result rather than on the varType returned by
                    // the parser.
                    var dataType = varType.DeepCopy();

                    if (dataType is StringType)
                    {
                        (dataType as StringType).Length = baseTypeView.Length;
                    }

                    this.undoableActionManager.RecordAction(new SetVarTypeUndoableAction(() => this.FocusView, this.variable, dataType));
                }
            }
            else
            {

                if (this.varTypeParser.TryGetVariableTableType(baseTypeView.SelectedBaseType, out BaseType varType))
                {
                    var dataType = varType.DeepCopy();

                    if (dataType is StringType)
                    {
                        (dataType as StringType).Length = baseTypeView.Length;
                    }

                    this.variable.DataType = dataType;
                }
            }        
        }

        /// <summary>
        /// Stores the array view model's ArrayTypeResult, subject to an element-count limit of
        /// 10000 unless FB arrays are supported.
        /// </summary>
        private void SetArrayType()
        {
            var arrayTypeViewModel = (this.ContentView as ArrayTypeView).DataContext as ArrayTypeViewModel;
            // With ArraySupportFb, the result is stored without any size check and arrayCount
            // stays 0.
            if (this.variableOptionManager.ArraySupportFb)
            {
                if (this.undoableActionManager != null)
                {
                    this.undoableActionManager.RecordAction(new SetVarTypeUndoableAction(() => this.FocusView, this.variable, arrayTypeViewModel.ArrayTypeResult.DeepCopy()));
                }
                else
                {
                    this.variable.DataType = arrayTypeViewModel.ArrayTypeResult.DeepCopy();
                }
            }
            else
            {
                // The element count is only computed for two or more dimensions, so a
                // one-dimensional array keeps arrayCount at 0 and always passes.
                if (arrayTypeViewModel.DimensionTwoUpper != null)
                {
                    // For example, bounds 0..99 and 0..199 give 100 * 200 = 20000, which is over
                    // 10000, so the error box is shown and nothing is stored. The bounds are
                    // nullable, so a null bound makes the product null.
                    this.arrayCount = (arrayTypeViewModel.DimensionOneUpper - arrayTypeViewModel.DimensionOneLower + 1) *
                            (arrayTypeViewModel.DimensionTwoUpper - arrayTypeViewModel.DimensionTwoLower + 1);
                    if (arrayTypeViewModel.DimensionThreeUpper != null)
                    {
                        // A null third-dimension span counts as a factor of 1.
                        this.arrayCount = this.arrayCount *
                            ((arrayTypeViewModel.DimensionThreeUpper - arrayTypeViewModel.DimensionThreeLower + 1) ?? 1);
                    }
                    // The box's result is not read, so either button leaves the type unset.
                    if (this.arrayCount > 10000)
                    {
                        PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(
                            UIFrameworkManager.LanguageManager.GetString("PRG_ARRAY_IS_OUT_OF_RANGE"),
                            UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_Error_Message"),
                            string.Empty,
                            MessageBoxButton.OKCancel,
                            MessageBoxImage.Error,
                            PelreLin.DranoVel.UIFramework.Modules.MessageBox.ButtonType.Cancel);
                    }
                }

                // The undo path records and returns; without an undo manager the type is assigned
                // directly below. A null arrayCount fails both <= tests, so neither happens.
                if (this.undoableActionManager != null)
                {
                    if (this.arrayCount <= 10000)
                    {
                        this.undoableActionManager.RecordAction(new SetVarTypeUndoableAction(() => this.FocusView, this.variable, arrayTypeViewModel.ArrayTypeResult.DeepCopy()));
                        return;
                    }
                }

                if (this.arrayCount <= 10000)
                {
                    this.variable.DataType = arrayTypeViewModel.ArrayTypeResult.DeepCopy();
                }
            }
        }

        /// <summary>
        /// EIP, OPC UA and C tag tables each get their own element-type list from the option
        /// manager, tested in that order. Any other context uses the caller's list.
        /// </summary>
        private ObservableCollection<BaseType> GetArrayBaseTypeList(
            ObservableCollection<BaseType> defaultArrayBaseTypeList)
        {
            var arrayBaseTypeList = defaultArrayBaseTypeList;

            if (this.IsEipVarWorkSheet)
            {
                arrayBaseTypeList = this.variableOptionManager.GetEipArrayBaseTypeList;
            }
            else if (this.IsOpcuaVarWorkSheet)
            {
                arrayBaseTypeList = this.variableOptionManager.GetOpcuaArrayBaseTypeList;
            }
            else if (this.IsCGlobalVarWorkSheet)
            {
                arrayBaseTypeList = this.variableOptionManager.GetCArrayBaseTypeList;
            }

            return arrayBaseTypeList;
        }

        private void SetFbType()
        {
            var selectFbType = (this.ContentView as FbView).DataContext as FbViewModel;
            // When the selected node's parent is not the localized FB-type root, the parent's name
            // is prefixed, so parent "Lib" and "Timer" give "Lib.Timer", the dotted form
            // InitialDerivedType splits. DisplayName is changed on the tree node itself.
            if (selectFbType.SelectedfbType.ParentNode.DisplayName != UIFrameworkManager.LanguageManager.GetString("PRG_BASICDESIGNER_VARIABLE_FB_TYPE"))
            {
                selectFbType.SelectedfbType.DisplayName = selectFbType.SelectedfbType.ParentNode.DisplayName + '.' + selectFbType.SelectedfbType.DisplayName;
            }

            if (this.undoableActionManager != null)
            {
                this.undoableActionManager.RecordAction(new SetVarTypeUndoableAction(() => this.FocusView, this.variable, new DerivedType(selectFbType.SelectedfbType.DisplayName)));
            }
            else
            {
                this.variable.DataType = new DerivedType(selectFbType.SelectedfbType.DisplayName);
            }
        }

        private void SetDutType()
        {
            var selectDutType = (this.ContentView as DutView).DataContext as DutViewModel;
            // Same prefixing as in SetFbType, tested against the localized data-unit-type root
            // instead.
            if (selectDutType.SelectedDutType.ParentNode.DisplayName != UIFrameworkManager.LanguageManager.GetString("PRG_BASICDESIGNER_VARIABLE_DATA_UNIT_TYPE"))
            {
                selectDutType.SelectedDutType.DisplayName = selectDutType.SelectedDutType.ParentNode.DisplayName + '.' + selectDutType.SelectedDutType.DisplayName;
            }

            if (this.undoableActionManager != null)
            {
                this.undoableActionManager.RecordAction(new SetVarTypeUndoableAction(() => this.FocusView, this.variable, new DerivedType(selectDutType.SelectedDutType.DisplayName)));
            }
            else
            {
                this.variable.DataType = new DerivedType(selectDutType.SelectedDutType.DisplayName);
            }
        }

        public void OnConfirm()
        {
            // Reset so that an earlier rejected oversized array does not block this confirm.
            this.arrayCount = 0;
            if (this.ContentView is BaseTypeView)
            {
                this.SetBaseType();
            }
            else if (this.ContentView is ArrayTypeView)
            {
                this.SetArrayType();
            }
            else if (this.ContentView is FbView)
            {
                this.SetFbType();
            }
            else if (this.ContentView is DutView)
            {
                this.SetDutType();
            }

            // IsRefTo is written on whatever DataType the variable holds after the Set* call, so
            // it is synced even when the chosen type did not change.
            if (this.variable.DataType != null && this.RefToIsChecked)
            {
                this.variable.DataType.IsRefTo = true;
            }
            else if (this.variable.DataType != null)
            {
                this.variable.DataType.IsRefTo = false;
            }

            // Raised even when an oversized array was rejected; only Confirmed depends on the size
            // check.
            this.DataTypeChangedEvent?.Invoke(this, new ItemChangedEventArgs(this, this.variable));

            // Confirmed is raised only when the array check passed; every non-array path leaves
            // arrayCount at 0.
            if (this.arrayCount <= 10000)
            {
                this.Confirmed?.Invoke(this, EventArgs.Empty);
            }
        }

        public void OnCancel()
        {
            this.Cancel?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Escape always cancels. Return confirms only when the active sub-view allows it, the same
        /// check ConfirmCommand uses.
        /// </summary>
        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.OnCancel();
            }
            else if (e.Key == Key.Return && this.CanConfirmExecute())
            {
                this.OnConfirm();
            }
        }
    }
}
