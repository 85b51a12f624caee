/*
 * Backs a dialog that adds one variable either to the current POU or to a global variable
 * worksheet, the target being the name held in SelectedObject. The host assigns Project, the
 * managers, the POU and VariableModel; each change of SelectedObject rebuilds the scope and
 * qualifier lists and the current worksheet, then renames the variable if its name already exists
 * in that target. Confirm builds a new Variable from the edited one and raises Confirmed, whose
 * handler registered in the constructor stores it in the POU or in the matching global worksheet.
 * Data type, address and initial value are edited through modal sub-dialogs that write back into
 * VariableModel.Variable. The initial-value dialog rebuilds ArrayValue, StructValue and
 * SimpleValue trees recursively from VariableModel's child items.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.View.Module;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Linq;

namespace PelreLin.DranoVel.VariableTable
{
    public class AddSymbolViewModel : ViewModelBase, IDisposable
    {
        private string address = string.Empty;
        /// <summary>
        /// Holds either the POU's name or a global worksheet's name; every local-versus-global
        /// decision in this class is a string comparison of this value against pou.Name.
        /// </summary>
        private string selectedObject;
        /// <summary>
        /// CanConfirmExecute validates this value, not VariableModel.Variable.Name, and nothing in
        /// this class copies one into the other.
        /// </summary>
        private string checkName;

        private IVariableOptionManager variableOptionManager;
        private ObservableCollection<VarScope> varScopeList;
        private ObservableCollection<VarQualifier> varQualifierList;
        private ObservableCollection<BaseType> arrayBaseTypeList;
        private VariableModel variableModel;
        private ProgrammingProject project;
        /// <summary>
        /// Replaced by the Project setter whenever a different project reference is assigned.
        /// </summary>
        private VarNameChecker varNameChecker;
        private POU pou;

        /// <summary>
        /// Unlike isFB and isFunction, this flag's setter raises no property-change notification.
        /// </summary>
        private bool isSFC;
        private bool isFB;
        private bool isFunction;

        /// <summary>
        /// Passed by reference, together with dataTypeList, into each DataTypeViewModel that
        /// OnDataTypeView creates.
        /// </summary>
        private ObservableCollection<POU> fbPouList = new ObservableCollection<POU>();
        private ObservableCollection<DataType> dataTypeList = new ObservableCollection<DataType>();
        /// <summary>
        /// Rebuilt with the POU's name first, followed by those global worksheet names that
        /// AddSymbolViewFactory.CanAddUserDefinedVariable accepts.
        /// </summary>
        private ObservableCollection<string> objectList = new ObservableCollection<string>();
        private ICommand dataTypeViewCommand;
        private ICommand ispAddressReferenceViewCommand;
        private ICommand initialValueViewCommand;
        private ICommand confirmCommand;
        private ICommand cancelCommand;

        /// <summary>
        /// Carries the new Variable in ItemChangedEventArgs.Item; the constructor subscribes first,
        /// so the variable is stored in its target before handlers added later run.
        /// </summary>
        public event ItemChangedEventHandler Confirmed;
        public event EventHandler Cancel;
        public event ItemChangedEventHandler DataTypeChanged;
        /// <summary>
        /// Raised with a null sender and null args at the end of OnChangedSelectedObject, after the
        /// worksheet and scope lists have been switched.
        /// </summary>
        public event ItemChangedEventHandler WorksheetChanged;

        public VarTypeParser VarTypeParser { get; set; }
        /// <summary>
        /// Assigning the same reference again keeps the existing VarNameChecker; a different
        /// project gets a fresh one built over it.
        /// </summary>
        public ProgrammingProject Project
        {
            get
            {
                return project;
            }
            set
            {
                if (project != value)
                {
                    project = value;
                    varNameChecker = new VarNameChecker(project);
                }
            }
        }
        public IVariableOptionManager VariableOptionManager
        {
            get
            {
                return variableOptionManager;
            }
            set
            {
                if (variableOptionManager != value)
                {
                    variableOptionManager = value;
                }
            }
        }
        public ObservableCollection<BaseType> ArrayBaseTypeList
        {
            get
            {
                return this.arrayBaseTypeList;
            }
            set
            {
                if (this.arrayBaseTypeList != value)
                {
                    this.arrayBaseTypeList = value;
                    RaisePropertyChanged(() => this.ArrayBaseTypeList);
                }
            }
        }
        /// <summary>
        /// The setter replaces the collection without raising a change notification, so bindings
        /// made earlier keep the old instance.
        /// </summary>
        public ObservableCollection<POU> GetFbPouList
        {
            get
            {
                return fbPouList;
            }
            set
            {
                fbPouList = value;
            }
        }
        public ObservableCollection<DataType> GetDataTypeList
        {
            get
            {
                return dataTypeList;
            }
            set
            {
                dataTypeList = value;
            }
        }
        public VarTypeChecker VarTypeChecker { get; set; }
        public int CheckVariablesUpperLimit { get; set; } = 0;
        public ObservableCollection<VarScope> VarScopeList
        {
            get
            {
                return this.varScopeList;
            }
            set
            {
                if (this.varScopeList != value)
                {
                    this.varScopeList = value;
                    RaisePropertyChanged(() => this.VarScopeList);
                }
            }
        }
        public ObservableCollection<VarQualifier> VarQualifierList
        {
            get
            {
                return this.varQualifierList;
            }
            set
            {
                if (this.varQualifierList != value)
                {
                    this.varQualifierList = value;
                    RaisePropertyChanged(() => this.VarQualifierList);
                }
            }
        }

        public bool IsFB
        {
            get
            {
                return this.isFB;
            }
            set
            {
                SetProperty(ref this.isFB, value, () => IsFB);
            }
        }
        public bool IsFunction
        {
            get
            {
                return this.isFunction;
            }
            set
            {
                SetProperty(ref this.isFunction, value, () => IsFunction);
            }
        }
        public bool IsSFC
        {
            get
            {
                return this.isSFC;
            }
            set
            {
                this.isSFC = value;
            }
        }
        /// <summary>
        /// Wraps the same pou field that most methods here read directly, so setting it changes
        /// both paths.
        /// </summary>
        public POU GetPOU
        {
            get
            {
                return pou;
            }
            set
            {
                pou = value;
            }
        }
        public ProgrammingLibraryManager ProgrammingLibraryManager { get; set; }
        public AddressManager AddressManager { get; set; }
        public GlobalVarManager GlobalVarManager { get; set; }
        public KeyWordManager KeyWordManager { get; set; }
        public VariableModel VariableModel
        {
            get
            {
                return variableModel;
            }
            set
            {
                SetProperty(ref this.variableModel, value, () => VariableModel);
            }
        }
        public ObservableCollection<string> ObjectList
        {
            get
            {
                return this.objectList;
            }
        }
        /// <summary>
        /// Besides storing the value, the setter retargets the dialog: OnChangedSelectedObject is
        /// passed to SetProperty as the change callback, and the duplicate check below follows.
        /// </summary>
        public string SelectedObject
        {
            get
            {
                return this.selectedObject;
            }
            set
            {
                SetProperty(ref this.selectedObject, value, () => SelectedObject, OnChangedSelectedObject);
                // This check runs whenever both VariableModel and the new value are non-null,
                // independent of whether SetProperty reported a change; e.g. switching to a global
                // sheet that already holds "Motor" renames the variable to "Motor_1" if that is
                // free there.
                if (this.VariableModel != null && this.SelectedObject != null)
                {
                    CheckNameForDuplicated(VariableModel.Variable.Name);
                }
            }
        }
        public string CheckName
        {
            get
            {
                return this.checkName;
            }
            set
            {
                SetProperty(ref this.checkName, value, () => CheckName);
            }
        }

        /// <summary>
        /// The Confirmed handler routes the new variable: a null or empty SelectedObject stores
        /// nothing, the POU's name stores it in the POU, and any other name stores it in every
        /// global worksheet whose name equals it.
        /// </summary>
        public AddSymbolViewModel()
        {
            Confirmed += (s, e) =>
            {
                if (!string.IsNullOrEmpty(this.SelectedObject))
                {
                    if (this.SelectedObject.Equals(pou.Name))
                    {
                        pou.AddVariable(e.Item as Variable);
                    }
                    else
                    {
                        foreach (var varSheet in GlobalVarManager.GlobalVarWorkSheetList)
                        {
                            if (this.SelectedObject.Equals(varSheet.Name))
                            {
                                varSheet.AddVariable(e.Item as Variable);
                            }
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Created lazily on first read and cached, so the same command instance is returned
        /// afterwards; the other command properties follow this pattern.
        /// </summary>
        public ICommand ConfirmCommand
        {
            get
            {
                return
                    confirmCommand ?? (confirmCommand = DelegateCommandFactory.Create(OnConfirm, CanConfirmExecute));
            }
        }

        /// <summary>
        /// Without a VariableModel the command is disabled; otherwise the name, address and
        /// data-type checks run in that order, and &amp;&amp; stops at the first failure, so an
        /// invalid name skips the address lookups.
        /// </summary>
        private bool CanConfirmExecute()
        {
            if (variableModel == null)
            {
                return false;
            }

            var address = variableModel.Variable.Address;
            var dataType = variableModel.Variable.DataType;

            return CheckNameIsValid(CheckName) && CheckAddressIsValid(address) && CheckDataTypeIsValid(dataType);
        }

        public ICommand CancelCommand
        {
            get { return cancelCommand ?? (cancelCommand = DelegateCommandFactory.Create(OnCancel)); }
        }

        /// <summary>
        /// Relays a data-type change raised inside DataTypeViewModel to subscribers of this class's
        /// DataTypeChanged event.
        /// </summary>
        private void DataTypeChangedEvent(object sender, ItemChangedEventArgs e)
        {
            DataTypeChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Ignores what the change was and rebuilds ObjectList completely; the selection is reset
        /// to the POU before the sheet names are added, whereas RefreshObjectListToPou adds them
        /// first and selects afterwards.
        /// </summary>
        public void GlobalVarWorkSheetList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.ObjectList.Clear();
            this.ObjectList.Add(pou.Name);
            this.SelectedObject = pou.Name;

            foreach (var varSheet in GlobalVarManager.GlobalVarWorkSheetList)
            {
                if (AddSymbolViewFactory.CanAddUserDefinedVariable(varSheet.Name))
                {
                    this.ObjectList.Add(varSheet.Name);
                }
            }
        }

        public ICommand DataTypeViewCommand
        {
            get
            {
                return dataTypeViewCommand ??
                        (dataTypeViewCommand = DelegateCommandFactory.Create(OnDataTypeView));
            }
        }

        /// <summary>
        /// A null POU makes this and RemoveLocalVariable do nothing.
        /// </summary>
        public void AddLocalVariable(Variable var)
        {
            GetPOU?.AddVariable(var);
        }

        public void RemoveLocalVariable(Variable var)
        {
            GetPOU?.RemoveVariable(var);
        }

        /// <summary>
        /// Resets the dialog for the next entry; VarScopeList and VariableModel.BaseTypeList must
        /// be non-empty, because First throws InvalidOperationException on an empty sequence.
        /// </summary>
        public void InitialDefaultValue()
        {
            this.variableModel.Variable.VariableClass = this.varScopeList.First();
            ObservableCollection<VarQualifier> qualifierList = this.variableModel.Variable.VariableQualifiers;

            // Qualifiers are removed one at a time from the same collection instance instead of
            // replacing it, so anything bound to that collection sees each removal.
            while (qualifierList.Count != 0)
            {
                qualifierList.RemoveAt(0);
            }

            this.VariableModel.Variable.Name = string.Empty;
            // DeepCopy is taken of the first base type and of its initial value, rather than
            // assigning the list entries themselves to the variable.
            this.variableModel.Variable.DataType = this.variableModel.BaseTypeList.First().DeepCopy();
            this.variableModel.Variable.InitialValue = this.variableModel.BaseTypeList.First().InitialValue.DeepCopy();
            this.VariableModel.Variable.Address = string.Empty;
            this.VariableModel.Variable.Comment = string.Empty;

            // Rebuilding the list and selecting the POU runs OnChangedSelectedObject again, so
            // scope lists and the worksheet return to the POU's settings.
            RefreshObjectListToPou();

        }

        /// <summary>
        /// Selecting the POU's name last means the setter's retargeting and duplicate check run
        /// against a list that already contains every allowed sheet.
        /// </summary>
        private void RefreshObjectListToPou()
        {
            ObjectList.Clear();

            this.ObjectList.Add(pou.Name);
            foreach (var varSheet in GlobalVarManager.GlobalVarWorkSheetList)
            {
                if (AddSymbolViewFactory.CanAddUserDefinedVariable(varSheet.Name))
                {
                    this.ObjectList.Add(varSheet.Name);
                }
            }
            this.SelectedObject = pou.Name;
        }

        /// <summary>
        /// Opens the data-type dialog modally; ShowDialog blocks until the dialog closes. This
        /// method reads no result from it: changes reach this class through the Variable instance
        /// passed in and the DataTypeChanged relay.
        /// </summary>
        public void OnDataTypeView()
        {
            DataTypeView dataTypeViewContent = new DataTypeView();
            PopupWindowView dataTypeView = new PopupWindowView()
            {
                Title = UIFrameworkManager.LanguageManager.GetString("PRG_BASICDESIGNER_VARIABLE_DATA_TYPE"),
                CustomContent = dataTypeViewContent,
                ResizeMode = System.Windows.ResizeMode.NoResize,
                SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
                Owner = System.Windows.Window.GetWindow(System.Windows.Application.Current.MainWindow)

            };

            DataTypeViewModel dataTypeViewModel = new DataTypeViewModel(this.VariableModel.Variable, this.VariableModel.TypeList, this.VariableModel.ArrayBaseTypeList, this.GetFbPouList, this.GetDataTypeList, GetPOU, null, variableOptionManager, new ItemChangedEventHandler(DataTypeChangedEvent), this.SelectedObject, VarTypeParser, this.ProgrammingLibraryManager);

            dataTypeViewContent.DataContext = dataTypeViewModel;

            // Confirm and cancel both just close the window; neither handler here copies anything
            // back.
            dataTypeViewModel.Confirmed += (s, e) =>
            {
                dataTypeView.Close();
            };

            dataTypeViewModel.Cancel += (s, e) =>
            {
                dataTypeView.Close();
            };

            // Key presses on the popup window are forwarded so the dialog's own view model can
            // react to Enter or Escape.
            dataTypeView.KeyDown += (s, args) =>
            {
                dataTypeViewModel.OnKeyDown(args);
            };

            dataTypeView.ShowIcon = false;
            dataTypeView.ShowDialog();
        }

        public ICommand IspAddressReferenceViewCommand
        {
            get
            {
                return ispAddressReferenceViewCommand ?? (ispAddressReferenceViewCommand =
                        DelegateCommandFactory.Create(OnIspAddressReferenceView));
            }
        }

        /// <summary>
        /// Chooses between two address pickers. When ArraySupportFb is set, the device-reference
        /// dialog opens without further conditions. Otherwise the address dialog opens only if
        /// retain is unchecked, the type is not FB-derived and the address field is enabled; in
        /// every other case nothing happens.
        /// </summary>
        public void OnIspAddressReferenceView()
        {
            if (VariableOptionManager.ArraySupportFb)
            {
                QuamevikAddressReferenceView quamevikAddressView = new QuamevikAddressReferenceView();
                PopupWindowView popupView = new PopupWindowView()
                {
                    Title = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_REFERENCE_DEVICE"),
                    CustomContent = quamevikAddressView,
                    ResizeMode = ResizeMode.NoResize,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Owner = System.Windows.Window.GetWindow(System.Windows.Application.Current.MainWindow)
                };

                QuamevikAddressReferenceViewModel quamevikAddressViewModel = new QuamevikAddressReferenceViewModel(this.AddressManager, this.VariableModel.Variable.DataType, this.VariableModel.Variable.Address, this.VariableModel.RetainIsChecked);
                quamevikAddressView.DataContext = quamevikAddressViewModel;
                // The picked string replaces Variable.Address outright; cancelling leaves the
                // current address untouched.
                quamevikAddressViewModel.Confirmed += (deviceResult) =>
                {
                    this.VariableModel.Variable.Address = deviceResult;
                    popupView.Close();
                };

                quamevikAddressViewModel.Cancel += (s, e) =>
                {
                    popupView.Close();
                };

                popupView.KeyDown += (s, args) =>
                {
                    quamevikAddressViewModel.OnKeyDown(args);
                };

                popupView.ShowIcon = false;
                popupView.ShowDialog();
            }
            else if (!this.VariableModel.RetainIsChecked && !Project.IsFbDerivedType(this.VariableModel.Variable.DataType) && this.VariableModel.AddressIsEnabled)
            {
                AddAddressCommentView AddAddressCommentView = new AddAddressCommentView();
                PopupWindowView popupView = new PopupWindowView()
                {
                    Title = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_REFERENCE_DEVICE"),
                    CustomContent = AddAddressCommentView,
                    ResizeMode = ResizeMode.NoResize,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Owner = System.Windows.Window.GetWindow(System.Windows.Application.Current.MainWindow)
                };

                // CurrentVarWorkSheet is set by OnChangedSelectedObject, so this dialog works
                // against the worksheet of the currently selected target.
                VarWorkSheet varWorkSheet = this.variableModel.CurrentVarWorkSheet;
                IspAddressReferenceViewModel IspAddressReferenceViewModel = new IspAddressReferenceViewModel(this.Project, this.AddressManager, this.VariableModel.Variable.DataType, varWorkSheet, this.VariableModel.Variable.Address);
                AddAddressCommentView.DataContext = IspAddressReferenceViewModel;

                IspAddressReferenceViewModel.Confirmed +=
                    (deviceResult) =>
                    {
                        this.VariableModel.Variable.Address = deviceResult;
                        popupView.Close();
                    };

                IspAddressReferenceViewModel.Cancel += (s, e) =>
                {
                    popupView.Close();
                };

                popupView.KeyDown += (s, args) =>
                {
                    IspAddressReferenceViewModel.OnKeyDown(args);
                };

                popupView.ShowIcon = false;
                popupView.ShowDialog();
            }
        }

        public ICommand InitialValueViewCommand
        {
            get
            {
                return initialValueViewCommand ?? (initialValueViewCommand =
                        DelegateCommandFactory.Create(OnInitialValueView));
            }
        }

        /// <summary>
        /// countVarDimension stays 0 for non-array types. An array whose GetArrayCount exceeds
        /// 10000, e.g. 20000, never opens the dialog on either path.
        /// </summary>
        public void OnInitialValueView()
        {
            int countVarDimension = 0;

            if (this.VariableModel.Variable.DataType is ArrayType arrayType)
            {
                countVarDimension = arrayType.GetArrayCount();
            }

            // With ArraySupportFb the dialog opens for any data type within the size limit;
            // without it, a DerivedType data type is skipped.
            if (this.variableOptionManager.ArraySupportFb && countVarDimension <= 10000)
            {
                this.PopupInitialValueView();
            }
            else if (this.VariableModel.Variable != null
                     && !(this.VariableModel.Variable.DataType is DerivedType)
                     && countVarDimension <= 10000)
            {
                this.PopupInitialValueView();
            }
        }

        /// <summary>
        /// On confirm the handler rebuilds Variable.InitialValue from the VariableModel tree
        /// instead of reading a result from the dialog's view model; there are three cases: array,
        /// derived type and plain type.
        /// </summary>
        private void PopupInitialValueView()
        {
            InitialValueView initialValueViewContent = new InitialValueView();
            PopupWindowView initialValueView = new PopupWindowView()
            {
                Title = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_REFERENCE_INITIAL_VALUE_SETTING"),
                CustomContent = initialValueViewContent,
                ResizeMode = System.Windows.ResizeMode.NoResize,
                SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
                Owner = System.Windows.Window.GetWindow(System.Windows.Application.Current.MainWindow)
            };

            InitialValueViewModel initialValueViewModel = new InitialValueViewModel(this.VariableModel);
            initialValueViewContent.DataContext = initialValueViewModel;

            Action action = () =>
            {
                // Each child model stands for one array element, and each element gets a fresh
                // StructValue. A plain element is appended to arrayValue inside
                // SetArrayTypeInitialValue, which then returns null, so nothing more is added
                // here. A structured element comes back as its filled StructValue, and an enum
                // element comes back as its selected string.
                if (this.variableModel.Variable.DataType is ArrayType arrayType)
                {
                    ArrayValue arrayValue = new ArrayValue();

                    foreach (VariableModel childModel in variableModel.ChildItems)
                    {
                        StructValue structValue = new StructValue();
                        object childInitialValue = this.SetArrayTypeInitialValue(childModel, arrayValue, initialValueViewModel, structValue);

                        // An element with no children and an empty enum selection returns null and
                        // contributes no entry to arrayValue.
                        if ((childInitialValue != null))
                        {
                            if (childInitialValue is StructValue)
                            {
                                arrayValue.AddArrayValue(structValue);
                            }
                            else
                            {
                                arrayValue.AddArrayValue(new SimpleValue { Value = childInitialValue.ToString() });
                            }
                        }
                    }

                    this.VariableModel.Variable.InitialValue = arrayValue;
                }
                else if (variableModel.Variable.DataType is DerivedType)
                {
                    if (Project.IsDutExist(variableModel.Variable.DataType.ToString()))
                    {
                        DataType structDataType = variableModel.ReturnDataType(
                            variableModel.Variable.DataType as DerivedType);

                        if (structDataType != null)
                        {
                            if (structDataType.BaseType is EnumType)
                            {
                                // The test is against string.Empty exactly; an empty selection
                                // writes an empty SimpleValue instead of a default.
                                if (variableModel.SelectedEnumInitialValue != string.Empty)
                                {
                                    this.VariableModel.Variable.InitialValue = new SimpleValue { Value = variableModel.SelectedEnumInitialValue };
                                }
                                else
                                {
                                    this.VariableModel.Variable.InitialValue = new SimpleValue { Value = string.Empty };
                                }
                            }
                            else
                            {
                                StructValue structInitialValue = new StructValue();
                                // A null result means no member produced a value, and the variable
                                // then gets an empty SimpleValue rather than an empty StructValue.
                                object structValue = this.SetDerivedTypeInitialValue(variableModel, structInitialValue, initialValueViewModel);

                                if ((structValue != null))
                                {
                                    if (structValue is StructValue)
                                    {
                                        this.VariableModel.Variable.InitialValue = structValue as StructValue;
                                    }
                                    else
                                    {
                                        this.VariableModel.Variable.InitialValue = new SimpleValue { Value = structValue.ToString() };
                                    }
                                }
                                else
                                {
                                    this.VariableModel.Variable.InitialValue = new SimpleValue { Value = string.Empty };
                                }
                            }
                        }
                        else
                        {
                            this.VariableModel.Variable.InitialValue = new SimpleValue { Value = string.Empty };
                        }
                    }
                    else
                    {
                        StructValue structInitialValue = new StructValue();
                        object structValue = this.SetDerivedTypeInitialValue(variableModel, structInitialValue, initialValueViewModel);

                        if ((structValue != null))
                        {
                            if (structValue is StructValue)
                            {
                                this.VariableModel.Variable.InitialValue = structValue as StructValue;
                            }
                            else
                            {
                                this.VariableModel.Variable.InitialValue = new SimpleValue { Value = structValue.ToString() };
                            }
                        }
                        else
                        {
                            this.VariableModel.Variable.InitialValue = new SimpleValue { Value = string.Empty };
                        }
                    }
                }
                else
                {
                    // A plain type uses the model's DefaultInitialValue as it stands, without
                    // computing a fallback when it is empty.
                    this.VariableModel.Variable.InitialValue = new SimpleValue { Value = this.variableModel.DefaultInitialValue };
                }

                initialValueView.Close();
            };

            // The same action object is subscribed once per popup; each call to this method builds
            // a new view model, so subscriptions do not accumulate.
            initialValueViewModel.Confirmed += action;

            initialValueViewModel.Cancel += (s, e) =>
            {
                initialValueView.Close();
            };

            initialValueView.KeyDown += (s, args) =>
            {
                initialValueViewModel.OnKeyDown(args);
            };
            initialValueView.ShowIcon = false;
            initialValueView.ShowDialog();
        }

        /// <summary>
        /// Returns a filled StructValue, the selected enum string, or null. As side effects it
        /// appends plain elements to arrayValue and stores computed defaults into the child models'
        /// DefaultInitialValue, so later passes reuse them.
        /// </summary>
        private object SetArrayTypeInitialValue(VariableModel varModel, ArrayValue arrayValue, InitialValueViewModel initialValueViewModel, StructValue structValue)
        {
            if (varModel.Variable.DataType is DerivedType)
            {
                if (varModel.ChildItems.Count() > 0)
                {
                    foreach (VariableModel child in varModel.ChildItems)
                    {
                        if (child.ChildItems.Count() > 0)
                        {
                            // The member is attached to the parent before recursing so the
                            // recursive call fills its StructValue in place; the return value is
                            // not needed and is dropped.
                            StructMemberValue structMemberValue = new StructMemberValue(child.Name) { MemberValue = new StructValue() };
                            structValue.AddStructMemberValue(structMemberValue);
                            this.SetArrayTypeInitialValue(child, arrayValue, initialValueViewModel, structMemberValue.MemberValue as StructValue);
                        }
                        else
                        {
                            // A member with enum options and a selection takes the selection,
                            // overwriting its stored default; e.g. with "RED" selected,
                            // DefaultInitialValue becomes "RED" and so does the member's value.
                            if (child.EnumInitialValueList.Count() > 0 && !string.IsNullOrEmpty(child.SelectedEnumInitialValue))
                            {
                                child.DefaultInitialValue = child.SelectedEnumInitialValue;
                            }
                            else if (string.IsNullOrEmpty(child.DefaultInitialValue))
                            {
                                // The fallback default is computed from the member's own type.
                                child.DefaultInitialValue = initialValueViewModel.SetDefaultInitialValue(child.Variable.DataType);
                            }

                            structValue.AddStructMemberValue(new StructMemberValue(child.Name) { MemberValue = new SimpleValue { Value = child.DefaultInitialValue } });
                        }
                    }
                }
                else
                {
                    // A derived element without child items is treated as an enum; its selected
                    // value is returned as a plain string, which the caller wraps in a
                    // SimpleValue.
                    if (varModel.SelectedEnumInitialValue != string.Empty)
                    {
                        return varModel.SelectedEnumInitialValue;
                    }
                }
            }
            else
            {
                // A plain element computes its default only when none is stored, then also
                // overwrites the child model's own Variable.InitialValue before appending that
                // same object.
                if (string.IsNullOrEmpty(varModel.DefaultInitialValue))
                {
                    varModel.DefaultInitialValue = initialValueViewModel.SetDefaultInitialValue(varModel.Variable.DataType);
                }

                varModel.Variable.InitialValue = new SimpleValue { Value = varModel.DefaultInitialValue };

                arrayValue.AddArrayValue(varModel.Variable.InitialValue);
            }

            // An element whose members all produced nothing counts as absent, so the caller adds
            // no entry for it.
            if (structValue.StructValueList.Count > 0)
            {
                return structValue;
            }

            return null;
        }

        /// <summary>
        /// The DUT lookup is checked before the FB lookup, so a type name that is a DUT never takes
        /// the FB path. Returns null when the DUT cannot be resolved, when its base type is neither
        /// struct, union nor enum, or when the name is neither a DUT nor an FB.
        /// </summary>
        private object SetDerivedTypeInitialValue(VariableModel variableModel, StructValue structValue, InitialValueViewModel initialValueViewModel)
        {
            bool duExist = Project.IsDutExist(variableModel.Variable.DataType.ToString());
            bool fbExist = Project.IsFbDerivedType(variableModel.Variable.DataType);

            if (duExist)
            {
                DataType userStructDutDataType = variableModel.ReturnDataType(variableModel.Variable.DataType as DerivedType);

                if (userStructDutDataType != null)
                {
                    if (userStructDutDataType.BaseType is StructType ||
                         userStructDutDataType.BaseType is UnionType)
                    {
                        return this.SetStructOrUnionOrFbInitialValue(userStructDutDataType, variableModel, false, structValue, initialValueViewModel);
                    }
                    else if (userStructDutDataType.BaseType is EnumType)
                    {
                        // For an enum the member is added directly into the caller's structValue
                        // under the variable's name, and structValue is returned even when nothing
                        // was added because the selection was empty.
                        if (variableModel.SelectedEnumInitialValue != string.Empty)
                        {
                            structValue.AddStructMemberValue(new StructMemberValue(variableModel.Variable.Name) { MemberValue = new SimpleValue { Value = variableModel.SelectedEnumInitialValue } });
                        }
                        return structValue;
                    }
                }
            }
            else if (fbExist)
            {
                return this.SetStructOrUnionOrFbInitialValue(null, variableModel, true, structValue, initialValueViewModel);
            }
            return null;
        }

        /// <summary>
        /// The declared member list comes from the FB POU's variable worksheet, the struct body or
        /// the union body. It is used only for its count; values are read from
        /// VariableModel.ChildItems by index.
        /// </summary>
        private StructValue SetStructOrUnionOrFbInitialValue(DataType dataType, VariableModel variableModel, bool isFbPou, StructValue structValue, InitialValueViewModel initialValueViewModel)
        {
            ObservableCollection<Variable> varWorkSheetBody = null;

            if (isFbPou)
            {
                this.Project.TryGetFbPouByName(variableModel.Variable.DataType.ToString(), out POU pou);
                if (pou != null)
                {
                    varWorkSheetBody = pou.PouInterface.GetVarWorkSheet().VariableWorkSheet;
                }
            }
            else if (dataType != null)
            {
                if (dataType.BaseType is StructType)
                {
                    varWorkSheetBody = (dataType.BaseType as StructType).StructBody;
                }
                else
                {
                    varWorkSheetBody = (dataType.BaseType as UnionType).UnionBody;
                }
            }


            // Members are filled only when the declared count matches the model's child count;
            // e.g. 3 declared members against 2 child items adds nothing here.
            if (varWorkSheetBody != null && varWorkSheetBody.Count == variableModel.ChildItems.Count())
            {
                for (int i = 0; i < variableModel.ChildItems.Count(); i++)
                {
                    if (variableModel.ChildItems.ElementAt(i).Variable.DataType is DerivedType)
                    {
                        if (Project.IsDutExist(variableModel.ChildItems.ElementAt(i).Variable.DataType.ToString()))
                        {
                            DataType userStructDutSelectDataType = variableModel.ReturnDataType(variableModel.ChildItems.ElementAt(i).Variable.DataType as DerivedType);

                            if (userStructDutSelectDataType != null)
                            {
                                // An enum member is passed the parent's structValue so its value
                                // lands beside its siblings, while struct, union or FB members get
                                // their own nested StructValue entry.
                                if (userStructDutSelectDataType.BaseType is EnumType)
                                {

                                    this.SetDerivedTypeInitialValue(variableModel.ChildItems.ElementAt(i), structValue, initialValueViewModel);
                                }
                                else
                                {
                                    StructMemberValue childStructValue = new StructMemberValue(variableModel.ChildItems.ElementAt(i).Name) { MemberValue = new StructValue() };
                                    structValue.AddStructMemberValue(childStructValue);

                                    this.SetDerivedTypeInitialValue(variableModel.ChildItems.ElementAt(i), childStructValue.MemberValue as StructValue, initialValueViewModel);
                                }
                            }
                        }
                        else
                        {
                            // A derived member that is not a DUT, such as an FB instance inside an
                            // FB, is still given a nested StructValue and recursed into.
                            StructMemberValue childStructValue = new StructMemberValue(variableModel.ChildItems.ElementAt(i).Name) { MemberValue = new StructValue() };
                            structValue.AddStructMemberValue(childStructValue);

                            this.SetDerivedTypeInitialValue(variableModel.ChildItems.ElementAt(i), childStructValue.MemberValue as StructValue, initialValueViewModel);
                        }
                    }
                    else
                    {
                        // A primitive member computes its default from its own type only when none
                        // is stored, and keeps it in the child model for later passes.
                        if (string.IsNullOrEmpty(variableModel.ChildItems.ElementAt(i).DefaultInitialValue))
                        {
                            variableModel.ChildItems.ElementAt(i).DefaultInitialValue = initialValueViewModel.SetDefaultInitialValue(variableModel.ChildItems.ElementAt(i).Variable.DataType);
                        }

                        structValue.AddStructMemberValue(new StructMemberValue(variableModel.ChildItems.ElementAt(i).Name) { MemberValue = new SimpleValue { Value = variableModel.ChildItems.ElementAt(i).DefaultInitialValue } });
                    }
                }
            }

            // Returning null when nothing was added lets the callers write an empty SimpleValue
            // instead of an empty struct.
            if (structValue.StructValueList.Count() > 0)
            {
                return structValue;
            }

            return null;
        }
        /// <summary>
        /// The edited VariableModel.Variable is passed to the Variable constructor, and the new
        /// instance is what Confirmed carries and what the constructor's handler stores.
        /// </summary>
        public void OnConfirm()
        {
            var newVariable = new Variable(this.variableModel.Variable);
            Confirmed?.Invoke(this,
                              new ItemChangedEventArgs(this, newVariable));
        }
        /// <summary>
        /// Cancel is raised first; the scope checkboxes are then reset so that only the plain VAR
        /// option is checked for the next time the dialog is used.
        /// </summary>
        public void OnCancel()
        {
            Cancel?.Invoke(this, new EventArgs());

            if(variableModel!=null)
            {
                variableModel.VarIsChecked = true;
                variableModel.VarInputIsChecked = false;
                variableModel.VarOutputIsChecked = false;
                variableModel.VarInOutIsChecked = false;
                variableModel.VarExternalIsChecked = false;
                variableModel.VarTempIsChecked = false;
            }
        }

        /// <summary>
        /// The first loop finds the lowest free "Var_N" from countNumber upward even when a name is
        /// given, in which case its result is discarded. An empty name with Var_1 and Var_2 taken
        /// returns "Var_3". Otherwise the suffix restarts at 1 and is appended to the whole name,
        /// so "Motor" with Motor_1 taken gives "Motor_2", and "Motor_1" gives "Motor_1_1".
        /// </summary>
        private string LocalCheckNameForDuplicated(int countNumber, string name)
        {
            while (GetPOU.CheckVarNameDuplicated(GetDefaultVarNameNumber(countNumber.ToString())))
            {
                ++countNumber;
            }

            if (string.IsNullOrEmpty(name))
            {
                return GetDefaultVarNameNumber(countNumber.ToString());
            }

            countNumber = 1;
            while (GetPOU.CheckVarNameDuplicated(GetDuplicatedVarNameNumber(name, countNumber.ToString())))
            {
                ++countNumber;
            }
            return GetDuplicatedVarNameNumber(name, countNumber.ToString());
        }
        /// <summary>
        /// Same scheme as the local version, but names are probed with
        /// GlobalVarManager.CheckNameDuplicated instead of the POU.
        /// </summary>
        private string GlobalCheckNameForDuplicated(int countNumber, string name)
        {
            while (GlobalVarManager.CheckNameDuplicated(GetDefaultVarNameNumber(countNumber.ToString())))
            {
                ++countNumber;
            }

            if (string.IsNullOrEmpty(name))
            {
                return GetDefaultVarNameNumber(countNumber.ToString());
            }

            countNumber = 1;
            while (GlobalVarManager.CheckNameDuplicated(GetDuplicatedVarNameNumber(name, countNumber.ToString())))
            {
                ++countNumber;
            }
            return GetDuplicatedVarNameNumber(name, countNumber.ToString());
        }
        public string GetDefaultVarNameNumber(string countNumber)
        {
            return "Var_" + countNumber;
        }
        public string GetDuplicatedVarNameNumber(string name, string countNumber)
        {
            return name + "_" + countNumber;
        }
        /// <summary>
        /// applyLocalVariable forces the POU check whatever the selection is; SelectedObject must
        /// not be null here, because Equals is called on it.
        /// </summary>
        public string GetDefaultVarName(string name, bool applyLocalVariable = false)
        {
            int countNumber = 1;
            if (this.SelectedObject.Equals(pou.Name) | applyLocalVariable)
            {
                return LocalCheckNameForDuplicated(countNumber, name);
            }
            else
            {
                return GlobalCheckNameForDuplicated(countNumber, name);
            }
        }
        /// <summary>
        /// Uses its own scheme: no underscore and numbering from 2, so "TON" stays "TON" if free,
        /// otherwise becomes "TON2", "TON3" and so on. It returns an empty string when a global
        /// worksheet is selected.
        /// </summary>
        public string GetAutoGenVarNameForFB(string varName)
        {
            if (SelectedObject == pou?.Name)
            {
                if (!GetPOU.CheckVarNameDuplicated(varName))
                {
                    return varName;
                }

                int varNumber = 2;
                while (GetPOU.CheckVarNameDuplicated($"{varName}{varNumber}"))
                {
                    varNumber++;
                }

                return $"{varName}{varNumber}";
            }
            return string.Empty;

        }
        /// <summary>
        /// Renames only when the name is already taken in the selected target; a name that is free,
        /// or a null selection, leaves the variable unchanged.
        /// </summary>
        public void CheckNameForDuplicated(string name)
        {
            if (SelectedObject == null)
            {
                return;
            }

            if (SelectedObject.Equals(pou.Name))
            {
                if (!(pou is null) && !(name is null) && GetPOU.CheckVarNameDuplicated(name))
                {
                    this.VariableModel.Variable.Name = GetDefaultVarName(name);
                }
            }
            else if (!(GlobalVarManager is null) && !(name is null) && GlobalVarManager.CheckNameDuplicated(name))
            {
                this.VariableModel.Variable.Name = GetDefaultVarName(name);
            }
        }
        /// <summary>
        /// Retargets the dialog after the selection changes: it picks the worksheet, the scope and
        /// qualifier lists and the address state for either the POU or a global sheet, then
        /// notifies listeners.
        /// </summary>
        private void OnChangedSelectedObject()
        {
            string selectedValue = this.SelectedObject;

            VarWorkSheet varWorkSheet = null;

            if (pou.Name.Equals(selectedValue))
            {
                varWorkSheet = pou.GetVarWorkSheet();

                // Switching to the POU clears the retain checkbox whenever the variable carries
                // any qualifier.
                if (this.VariableModel.Variable.VariableQualifiers.Count > 0)
                {
                    this.VariableModel.RetainIsChecked = false;
                }

                PouType currPouType = pou.PouType;
                // A POU whose type is Unknown is looked up by name in the project to get its real
                // type; if the lookup fails, it falls through to the FB branch below.
                if (currPouType == PouType.Unknown)
                {
                    if (project?.TryGetPouByName(pou.Name, out var type) ?? false)
                    {
                        currPouType = type.PouType;
                    }
                }

                if (currPouType == PouType.PROGRAM)
                {
                    this.VariableModel.IsFB = false;
                    this.VariableModel.AddressIsEnabled = true;
                    this.VarScopeList = variableOptionManager.GetProgVarScopeList;
                    this.VarQualifierList = variableOptionManager.GetProgVarQualifierList;
                }
                else if (currPouType == PouType.FUNCTION)
                {
                    this.VariableModel.IsFB = false;
                    this.VariableModel.AddressIsEnabled = true;
                    this.VarScopeList = variableOptionManager.GetFuncVarScopeList;
                    this.VarQualifierList = variableOptionManager.GetFuncVarQualifierList;
                }
                else
                {
                    // Any type other than PROGRAM or FUNCTION is handled as an FB: the address is
                    // cleared and its field disabled.
                    this.VariableModel.IsFB = true;
                    this.VariableModel.Address = string.Empty;
                    this.VariableModel.AddressIsEnabled = false;
                    this.VarScopeList = variableOptionManager.GetFbVarScopeList;
                    this.VarQualifierList = variableOptionManager.GetFbVarQualifierList;
                }
            }
            else
            {
                // If no sheet matches the name, varWorkSheet stays null and CurrentVarWorkSheet
                // keeps its previous value.
                if (GlobalVarManager.TryGetVarWorkSheetByName(selectedValue, out var globalVarWorkSheet))
                {
                    varWorkSheet = globalVarWorkSheet;
                }
                this.VariableModel.IsFB = false;
                this.VariableModel.AddressIsEnabled = true;

                // Global sheets offer only the global scope list, so the checkbox of the current
                // scope is cleared before the class is forced to VAR; e.g. VAR_INPUT clears
                // VarInputIsChecked and sets VarIsChecked.
                switch (this.VariableModel.Variable.VariableClass)
                {
                    case VarScope.VAR_INPUT:
                        this.VariableModel.VarInputIsChecked = false;
                        break;
                    case VarScope.VAR_OUTPUT:
                        this.VariableModel.VarOutputIsChecked = false;
                        break;
                    case VarScope.VAR_IN_OUT:
                        this.VariableModel.VarInOutIsChecked = false;
                        break;
                    case VarScope.VAR_EXTERNAL:
                        this.VariableModel.VarExternalIsChecked = false;
                        break;
                    case VarScope.VAR_TEMP:
                        this.VariableModel.VarTempIsChecked = false;
                        break;
                }

                this.VariableModel.Variable.VariableClass = VarScope.VAR;
                this.VariableModel.VarIsChecked = true;
                this.VarScopeList = variableOptionManager.GetGlobalVarScopeList;
                this.VarQualifierList = variableOptionManager.GetGlobalVarQualifierList;
            }

            if (varWorkSheet != null)
            {
                variableModel.CurrentVarWorkSheet = varWorkSheet;
            }

            // These raises refresh the derived display state, the address button and the scope
            // text, after the flags above have changed.
            this.VariableModel.RaisePropertyIsAddressButtonVisible();
            this.VariableModel.Variable.RaiseProperty(nameof(Variable.ShowVarClassString));

            WorksheetChanged?.Invoke(null, null);
        }

        /// <summary>
        /// Three gates: the name must pass ValidationNameHelper with 42 as given, must be accepted
        /// by KeyWordManager, and a POU of type GlobalVar cannot receive a variable named like
        /// itself.
        /// </summary>
        private bool CheckNameIsValid(string name)
        {
            if (!string.IsNullOrEmpty(ValidationNameHelper.GetNameError(name, 42)))
            {
                return false;
            }

            if (!KeyWordManager.IsValidObjectName(name))
            {
                return false;
            }

            if (SelectedObject.Equals(pou?.Name) && pou.PouType == PouType.GlobalVar && pou.Name == name)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// An empty address is accepted, since the address is optional. A non-empty one is
        /// rejected, in order, when HasAtPos reports true, when it fails the user-entry syntax
        /// check, when it does not suit the data type, or when another worksheet already uses it;
        /// the edited variable itself is passed to that last check.
        /// </summary>
        private bool CheckAddressIsValid(string address)
        {
            if (!string.IsNullOrEmpty(address))
            {
                if (AddressManager.HasAtPos(address, out int pos))
                {
                    return false;
                }

                if (!AddressManager.IsValidUserKeyinVarAddressInTag(address, false))
                {
                    return false;
                }

                if (this.variableModel != null)
                {
                    if (!VarTypeChecker.IsValidDataTypeAddressInVarTable(this.VariableModel.Variable.DataType, address, null))
                    {
                        return false;
                    }

                    if (this.VariableModel.CheckIsAddressUsedByAnyWorksheet(address, this.VariableModel.Variable))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// A data type whose text form is empty disables confirmation.
        /// </summary>
        private bool CheckDataTypeIsValid(BaseType dataType)
        {
            if (dataType.ToString() == "")
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Enter goes through CanConfirmExecute exactly as the button does, so the keyboard cannot
        /// confirm an invalid entry; Escape cancels unconditionally.
        /// </summary>
        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.OnCancel();
            }
            else if(e.Key==Key.Enter)
            {
                if (CanConfirmExecute())
                {
                    this.OnConfirm();
                }
            }
        }

        /// <summary>
        /// The model is disposed before its child items are.
        /// </summary>
        public void Dispose()
        {
            variableModel?.Dispose();
            variableModel?.DisposeChildItems();
        }
        /// <summary>
        /// Clearing Confirmed also removes the handler added in the constructor, so after this call
        /// confirming no longer stores the variable anywhere.
        /// </summary>
        public void DisposeEvents()
        {
            Confirmed= null;
            Cancel = null;
        }
    }
}
