using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Option;
using PelreLin.DranoVel.Programming.TextEditor.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.VariableTable;
using DevExpress.Xpf.Core;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.TextEditor;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Pou
{
    /// <summary>
    /// This class maintains the UI behaviors and logic for creating new POU
    /// </summary>
    public class NewProgramViewModel : ViewModelBase, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// POU name
        /// </summary>
        private string pouName;

        /// <summary>
        /// POU language
        /// </summary>
        private ProgrammingLanguage pouLanguage;

        /// <summary>
        /// POU type
        /// </summary>
        private PouType pouType;

        /// <summary>
        /// POU comment
        /// </summary>
        private string comment = string.Empty;

        /// <summary>
        /// IEC project programming project
        /// </summary>
        private ProgrammingProject programmingProject;

        /// <summary>
        /// Programming option manager, used for get POU language support list and POU type support list
        /// </summary>
        private IPouOptionManager programmingOptionManager;

        /// <summary>
        /// Task option manager, used for get task type support list
        /// </summary>
        private ITaskOptionManager taskOptionManager;

        /// <summary>
        /// Key word manager, used to check key word
        /// </summary>
        private KeyWordManager keyWordManager;

        /// <summary>
        /// cancel Command
        /// </summary>
        private ICommand cancelCommand;

        /// <summary>
        /// add Pou Command
        /// </summary>
        private ICommand addPOUCommand;

        /// <summary>
        /// Return type view Command
        /// </summary>
        private ICommand returnTypeViewCommand;

        /// <summary>
        /// return type collection member list
        /// </summary>
        private ObservableCollection<string> returnTypeList = new ObservableCollection<string>();

        /// <summary>
        /// return type member value
        /// </summary>
        private string returnTypeValue = string.Empty;

        /// <summary>
        /// This is used for record what user selected on task type combo box
        /// </summary>
        private object selectedTaskType;

        /// <summary>
        /// selected return type
        /// </summary>
        private string selectedReturnType = string.Empty;

        /// <summary>
        /// Variable option
        /// </summary>
        private IVariableOptionManager variableOptionManager;

        /// <summary>
        /// Var type parser
        /// </summary>
        private VarTypeParser varTypeParser;

        /// <summary>
        /// Is buit in support oop property used in DXTab
        /// </summary>
        private bool isSupportOOP;

        /// <summary>
        /// access specifier
        /// </summary>
        private AccessSpecifier accessSpecifier;

        /// <summary>
        /// is abstract property
        /// </summary>
        private bool isAbstract;

        /// <summary>
        /// Is final property
        /// </summary>
        private bool isFinal;

        /// <summary>
        /// Use Extends property
        /// </summary>
        private bool useExtends;

        /// <summary>
        /// Use implements property
        /// </summary>
        private bool useImplements;

        /// <summary>
        /// extends property
        /// </summary>
        private string extends = string.Empty;

        /// <summary>
        /// implements property
        /// </summary>
        private string implements = string.Empty;

        /// <summary>
        /// Gets or sets a value indicating whether this new program view model is checking std std project.
        /// </summary>
        public bool IsStandardProject { get; set; } = true;

        public ObservableCollection<IecTask> CorrespondTaskList { get; set; } = new ObservableCollection<IecTask>();

        /// <summary>
        /// Gets or sets the device info.
        /// </summary>
        public DeviceInfoObject DeviceInfoObject { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="NewProgramViewModel"/> class.
        /// </summary>
        /// <param name="programmingOptionManager">Programming option manager</param>
        /// <param name="programmingProject">ProgrammingProject</param>
        /// <param name="keyWordManager">key word manager</param>
        /// <param name="taskOptionManager">task option manager</param>
        /// <param name="pouType">POU type</param>
        /// <param name="variableOptionManager">Variable option manager</param>
        public NewProgramViewModel(IPouOptionManager programmingOptionManager, ProgrammingProject programmingProject, KeyWordManager keyWordManager, ITaskOptionManager taskOptionManager, PouType pouType, IVariableOptionManager variableOptionManager)
        {
            this.ProgrammingOptionManager = programmingOptionManager;
            this.ProgrammingProject = programmingProject;
            // The parser is taken from the project's factory, so the project must be non-null
            // before this line.
            this.varTypeParser = this.ProgrammingProject.ProgrammingFactory.VarTypeParser;
            this.KeyWordManager = keyWordManager;
            this.taskOptionManager = taskOptionManager;
            this.variableOptionManager = variableOptionManager;
            this.PouType = pouType;
            // The field is always null here, so a "Pou" name is assigned first. Interface,
            // function and function block then overwrite it with their own prefix.
            if (string.IsNullOrEmpty(this.pouName))
            {
                this.PouName = programmingProject.GetVaildNameWithoutDuplicate("Pou");
            }

            // An interface gets IL as its language without consulting the option manager.
            if (pouType.Equals(PouType.INTERFACE))
            {
                this.pouLanguage = ProgrammingLanguage.IL;
                this.PouName = programmingProject.GetVaildNameWithoutDuplicate("ITF");
            }

            // Each branch takes element 0 of the language list for that POU type, so an empty list
            // throws here. For a PouType that matches no branch, the language keeps its default
            // enum value.
            if (pouType.Equals(PouType.FUNCTION))
            {
                this.pouLanguage = programmingOptionManager.FunctionLanguageSupportList[0];
                this.PouName = programmingProject.GetVaildNameWithoutDuplicate("FN");
                // Only functions fill the return type list, since the other POU types have no
                // return value.
                this.SetReturnTypeList();
            }
            else if (pouType.Equals(PouType.FUNCTION_BLOCK))
            {
                this.pouLanguage = programmingOptionManager.FbLanguageSupportList[0];
                this.PouName = programmingProject.GetVaildNameWithoutDuplicate("FB");
            }
            else if (pouType.Equals(PouType.PROGRAM))
            {
                this.pouLanguage = programmingOptionManager.ProgramLanguageSupportList[0];
            }

            // When the option manager offers no access specifiers, the field keeps its default
            // enum value.
            if (this.AccessSpecifierSupportList?.Any() == true)
            {
                this.accessSpecifier = this.AccessSpecifierSupportList[0];
            }

            // This must run after the language is chosen, because ladder narrows the task types.
            this.SetSupportTaskTypeList();
        }

        /// <summary>
        /// Cancel event
        /// </summary>
        public event EventHandler Cancel;

        /// <summary>
        /// Add POU event
        /// </summary>
        public event Action<POU> AddPou;

        /// <summary>
        /// Gets or sets a value indicating whether the project is brought support OOP.
        /// </summary>
        public bool IsSupportOOP
        {
            get
            {
                return isSupportOOP;
            }

            set
            {
                // Setting the same value returns early, so no change notifications are raised.
                if (isSupportOOP == value)
                {
                    return;
                }

                this.isSupportOOP = value;
                this.RaisePropertyChanged("CanShowAccessSpecifier");
                this.RaisePropertyChanged("CanShowExtends");
                this.RaisePropertyChanged("CanShowImplements");
                this.RaisePropertyChanged("CanShowFinal");
                this.RaisePropertyChanged("CanShowAbstract");
            }
        }

        /// <summary>
        /// Gets the return type list
        /// </summary>
        public ObservableCollection<string> ReturnTypeList
        {
            get { return returnTypeList; }
        }

        /// <summary>
        /// Gets or sets the return type value.
        /// </summary>
        public string ReturnTypeValue
        {
            get
            {
                return returnTypeValue;
            }

            set
            {
                SetProperty(ref returnTypeValue, value, () => ReturnTypeValue);
            }
        }

        /// <summary>
        /// Gets or sets selection return type
        /// </summary>
        public string SelectedReturnType
        {
            get
            {
                return selectedReturnType;
            }

            set
            {
                SetProperty(ref selectedReturnType, value, () => SelectedReturnType);
            }
        }

        /// <summary>
        /// Gets a value indicating whether support function POU
        /// </summary>
        public bool SupportFunctionPou
        {
            get
            {
                return this.programmingOptionManager != null ? this.programmingOptionManager.PouTypeSupportList.Contains(PouType.FUNCTION) : false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether support FB POU
        /// </summary>
        public bool SupportFbPou
        {
            get
            {
                return this.programmingOptionManager != null ? this.programmingOptionManager.PouTypeSupportList.Contains(PouType.FUNCTION_BLOCK) : false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether show access specifier
        /// </summary>
        public bool CanShowAccessSpecifier
        {
            get
            {
                if (!this.IsSupportOOP)
                    return false;

                return this.AccessSpecifierSupportList?.Any() == true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether show extend part
        /// </summary>
        public bool CanShowExtends
        {
            get
            {
                // Extends is offered for function blocks and interfaces, while implements, final
                // and abstract apply to function blocks only.
                return this.IsSupportOOP && (this.pouType == PouType.FUNCTION_BLOCK || this.pouType == PouType.INTERFACE);
            }
        }

        /// <summary>
        /// Gets a value indicating whether show implement part
        /// </summary>
        public bool CanShowImplements
        {
            get
            {
                return this.IsSupportOOP && this.pouType == PouType.FUNCTION_BLOCK;
            }
        }

        /// <summary>
        /// Gets a value indicating whether pou can be final
        /// </summary>
        public bool CanShowFinal
        {
            get
            {
                return this.IsSupportOOP && this.pouType == PouType.FUNCTION_BLOCK;
            }
        }

        /// <summary>
        /// Gets a value indicating whether pou can be abstract
        /// </summary>
        public bool CanShowAbstract
        {
            get
            {
                return this.IsSupportOOP && this.pouType == PouType.FUNCTION_BLOCK;
            }
        }

        /// <summary>
        /// Gets or sets POU name
        /// </summary>
        public string PouName
        {
            get
            {
                return this.pouName;
            }

            set
            {
                this.pouName = value;
                this.RaisePropertyChanged("PouName");
            }
        }

        public string Comment
        {
            get
            {
                return this.comment;
            }
            set
            {
                this.comment = value;
                this.RaisePropertyChanged("Comment");
            }
        }

        /// <summary>
        /// Gets or sets POU type
        /// </summary>
        public PouType PouType
        {
            get
            {
                return this.pouType;
            }

            set
            {
                this.pouType = value;
                // Auto assign to a task is only offered for programs. Functions, function blocks
                // and interfaces cannot be placed in a task here.
                if (value != PouType.PROGRAM)
                {
                    this.AutoAssignIsVisible = false;
                }
                else
                {
                    this.AutoAssignIsVisible = true;
                }
                this.RaisePropertyChanged("PouType");
                // These lists and flags all depend on the POU type, so they are re-announced
                // whenever it changes. CanShowExtends and the other OOP flags are announced only
                // from IsSupportOOP.
                this.RaisePropertyChanged("CanShowAccessSpecifier");
                this.RaisePropertyChanged("LanguageSupportList");
                this.RaisePropertyChanged("AccessSpecifierSupportList");
                this.RaisePropertyChanged("PouLanguage");
                this.RaisePropertyChanged("IsFunction");
            }
        }

        /// <summary>
        /// Gets a value indicating whether language selector is visible
        /// </summary>
        public bool CanShowLanguageSupportList
        {
            get
            {
                // Interfaces hide the language choice only when OOP is supported. Otherwise the
                // selector stays visible for every type.
                return !this.IsSupportOOP || this.pouType != PouType.INTERFACE;
            }
        }

        /// <summary>
        /// Gets or sets POU language
        /// </summary>
        public ProgrammingLanguage PouLanguage
        {
            get
            {
                return this.pouLanguage;
            }

            set
            {
                this.pouLanguage = value;
                // Changing the language rebuilds the task type list, because ladder limits it to
                // cyclic tasks.
                this.SetSupportTaskTypeList();
                this.RaisePropertyChanged("PouLanguage");
            }
        }

        /// <summary>
        /// Gets or sets access specifier
        /// </summary>
        public AccessSpecifier AccessSpecifier
        {
            get
            {
                return this.accessSpecifier;
            }

            set
            {
                this.accessSpecifier = value;
                this.RaisePropertyChanged("AccessSpecifier");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this is abstract
        /// </summary>
        public bool IsAbstract
        {
            get
            {
                return this.isAbstract;
            }

            set
            {
                this.isAbstract = value;
                this.RaisePropertyChanged("IsAbstract");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is final
        /// </summary>
        public bool IsFinal
        {
            get
            {
                return this.isFinal;
            }

            set
            {
                this.isFinal = value;
                this.RaisePropertyChanged("IsFinal");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Use extends
        /// </summary>
        public bool UseExtends
        {
            get
            {
                return this.useExtends;
            }

            set
            {
                this.useExtends = value;
                this.RaisePropertyChanged("UseExtends");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether use implements part
        /// </summary>
        public bool UseImplements
        {
            get
            {
                return this.useImplements;
            }

            set
            {
                this.useImplements = value;
                this.RaisePropertyChanged("UseImplements");
            }
        }

        /// <summary>
        /// Gets or sets extends member value
        /// </summary>
        public string Extends
        {
            get
            {
                return this.extends;
            }

            set
            {
                this.extends = value;
                this.RaisePropertyChanged("Extends");
            }
        }

        /// <summary>
        /// Gets or sets implements member value
        /// </summary>
        public string Implements
        {
            get
            {
                return this.implements;
            }

            set
            {
                this.implements = value;
                this.RaisePropertyChanged("Implements");
            }
        }

        /// <summary>
        /// Gets or sets IEC project object
        /// </summary>
        public ProgrammingProject ProgrammingProject 
        {
            get
            {
                return this.programmingProject;
            }

            set
            {
                this.programmingProject = value;
            }
        }

        /// <summary>
        /// Gets or sets programming option manager
        /// </summary>
        public IPouOptionManager ProgrammingOptionManager
        {
            get
            {
                return this.programmingOptionManager;
            }

            set
            {
                this.programmingOptionManager = value;
                this.RaisePropertyChanged("PouTypeSupportList");
                this.RaisePropertyChanged("LanguageSupportList");
                this.RaisePropertyChanged("AccessSpecifierSupportList");
                this.RaisePropertyChanged("CanShowAccessSpecifier");
                this.RaisePropertyChanged("PouType");
                this.RaisePropertyChanged("PouLanguage");
                this.RaisePropertyChanged("SupportFunctionPou");
            }
        }

        /// <summary>
        /// Gets or sets key word manager
        /// </summary>
        public KeyWordManager KeyWordManager
        {
            get
            {
                return this.keyWordManager;
            }

            set
            {
                this.keyWordManager = value;
            }
        }

        /// <summary>
        /// Gets POU type support list
        /// </summary>
        public ObservableCollection<PouType> PouTypeSupportList
        {
            get
            {
                if (this.programmingOptionManager != null)
                {
                    return this.programmingOptionManager.PouTypeSupportList;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets language support list
        /// </summary>
        public ObservableCollection<ProgrammingLanguage> LanguageSupportList
        {
            get
            {
                if (this.programmingOptionManager != null)
                {
                    return this.programmingOptionManager.GetPouLanguageSupport(this.pouType);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets access specifier support list
        /// </summary>
        public ObservableCollection<AccessSpecifier> AccessSpecifierSupportList
        {
            get
            {
                return this.programmingOptionManager?.GetAccessSpecifierSupport(this.pouType);
            }
        }

        /// <summary>
        /// Gets or sets the task type support list.
        /// </summary>
        public ObservableCollection<EnumToMultiLanguage<TaskMode>> TaskTypeSupportList
        {
            get
            {
                return GetProperty(() => TaskTypeSupportList);
            }

            set
            {
                SetProperty(() => TaskTypeSupportList, value);
            }
        }

        /// <summary>
        /// Gets and sets the selected task type.
        /// </summary>
        public object SelectedTaskType
        {
            get
            {
                return this.selectedTaskType;
            }
            set
            {
                // The task list is only rebuilt for a non-null choice. Setting null still clears
                // the stored selection but leaves CorrespondTaskList as it was.
                if (value != null)
                {
                    SetTaskList(value);
                }

                SetProperty(ref selectedTaskType, value, () => SelectedTaskType);
            }
        }

        /// <summary>
        /// Gets or sets the selected task.
        /// </summary>
        public IecTask SelectedTask
        {
            get
            {
                return GetProperty(() => SelectedTask);
            }

            set
            {
                SetProperty(() => SelectedTask, value);
            }
        }

        /// <summary>
        /// Gets add POU command
        /// </summary>
        public ICommand AddPOUCommand
        {
            get
            {
                if (this.addPOUCommand == null)
                {
                    this.addPOUCommand = DelegateCommandFactory.Create(this.OnAddPOU, this.CanAddPou);
                }

                return this.addPOUCommand;
            }
        }

        /// <summary>
        /// Gets cancel command
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                if (this.cancelCommand == null)
                {
                    this.cancelCommand = DelegateCommandFactory.Create(this.OnCancel);
                }

                return this.cancelCommand;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the autoAssignIsChecked
        /// </summary>
        public bool AutoAssignIsChecked
        {
            get { return this.programmingProject.TaskManager.AutoAssignIsChecked; }
            set
            {
                this.programmingProject.TaskManager.AutoAssignIsChecked = value;
                this.RaisePropertyChanged("AutoAssignIsChecked");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the AutoAssignIsVisible
        /// </summary>
        public bool AutoAssignIsVisible
        {
            get { return GetProperty(() => AutoAssignIsVisible); }
            set { SetProperty(() => AutoAssignIsVisible, value); }
        }

        /// <summary>
        /// Gets a value indicating whether the PouType is function, return type related is visible or not
        /// </summary>
        public bool IsFunction
        {
            get
            {
                return pouType == PouType.FUNCTION;
            }
        }

        /// <summary>
        /// Gets return type view command
        /// </summary>
        public ICommand ReturnTypeViewCommand
        {
            get
            {
                if (this.returnTypeViewCommand == null)
                {
                    this.returnTypeViewCommand = DelegateCommandFactory.Create(this.OnReturnTypeView);
                }

                return this.returnTypeViewCommand;
            }
        }

        /// <summary>
        /// return type view command执行
        /// </summary>
        public void OnReturnTypeView()
        {
            // The type picker opens only when a return type is preselected, which
            // SetReturnTypeList does for functions with a non-empty list.
            if (!string.IsNullOrEmpty(this.selectedReturnType))
            {
                var view = new DataTypeView();
                var window = new PopupWindowView
                {
                    Title = UIFrameworkManager.LanguageManager.GetString("PRG_BASICDESIGNER_VARIABLE_DATA_TYPE"),
                    CustomContent = view,
                    ResizeMode = ResizeMode.NoResize,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Owner = Window.GetWindow(Application.Current.MainWindow)
                };
                
                // The return type dialog gets the current return type list plus FB POUs and DUT
                // types from the project. Its Confirmed handler writes the choice back to
                // SelectedReturnType.
                var viewModel = new ReturnTypeViewModel(this.selectedReturnType, this.returnTypeList, this.variableOptionManager.GetFuncArrayBaseTypeList, this.ProgrammingProject.PouManager.GetFbPouList(), this.ProgrammingProject.DutManager.DataTypeList, this.variableOptionManager, this.ProgrammingProject.ProgrammingFactory.VarTypeParser);
                view.DataContext = viewModel;
                viewModel.Confirmed += (string returnType) =>
                {
                    this.SelectedReturnType = returnType;
                    window.Close();
                };
                viewModel.Cancel += (object s, EventArgs e) => window.Close();

                window.KeyDown += (object s, KeyEventArgs args) =>
                {
                    viewModel.OnKeyDown(args);
                };
                window.ShowIcon = false;
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Language change handle
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">language event</param>
        public void LanguageChanged(object sender, EventArgs e)
        {
            this.RaisePropertyChanged("PouTypeSupportList");
            this.RaisePropertyChanged("LanguageSupportList");
            this.RaisePropertyChanged("PouType");
            this.RaisePropertyChanged("PouLanguage");
        }

        /// <summary>
        /// Press Esc to close view and press enter to do add function
        /// </summary>
        /// <param name="e">KeyEventArgsEn</param>
        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.OnCancel();
            }
            else if (e.Key == Key.Return && this.CanAddPou())
            {
                this.OnAddPOU();
            }
        }

        /// <summary>
        /// When Add button pressed, add the POU
        /// </summary>
        private void OnAddPOU()
        {
            var newPou = this.programmingProject.ProgrammingFactory.GetPOU(this.pouName, this.pouType, this.pouLanguage);
            newPou.Comment = this.comment;
            // Only ST POUs get the main code template. Their work sheet is cast to TextWorkSheet,
            // so an ST POU with any other sheet type throws here.
            if (newPou.CodeLanguage.Equals(ProgrammingLanguage.ST))
            {
                ((TextWorkSheet)newPou.CodeWorkSheet).Text = TextEditorUtility.GeCodeTemplate(TextEditorUtility.CodeTemplateType.Main);
            }

            BaseType returnType;
            // The return type is parsed from ReturnTypeValue, not SelectedReturnType. If parsing
            // fails the function keeps whatever return type the factory gave it.
            if (newPou.PouType == PouType.FUNCTION && this.varTypeParser.TryGetVariableTableType(this.ReturnTypeValue, out returnType))
            {
                newPou.PouInterface.ReturnType = returnType;
            }

            newPou.AccessSpecifier = this.AccessSpecifier;
            newPou.IsAbstract = this.IsAbstract;
            newPou.IsFinal = this.IsFinal;
            newPou.UseExtends = this.UseExtends;
            newPou.UseImplements = this.useImplements;
            newPou.Extends = this.Extends;
            newPou.Implements = this.Implements;

            // The POU is added to the project before any task instance refers to it.
            this.programmingProject.PouManager.AddPou(newPou);
            // Auto assign only applies while the option is visible, which PouType setter allows
            // only for programs. The checked flag itself lives on the project's TaskManager, so it
            // is shared beyond this dialog.
            if (AutoAssignIsChecked && AutoAssignIsVisible)
            {
                // The selected task is looked up again in the project's task list. If it has been
                // removed meanwhile, no instance is created.
                var task = programmingProject.TaskManager.TaskList.Where(x => x == SelectedTask).SingleOrDefault();
                if (task != null)
                {
                    task.POUInstances.Add(new PouInstance(newPou, task));
                }
            }
            this.AddPou?.Invoke(newPou);
            // The name is cleared after the AddPou event has been raised, so handlers still see
            // the name that was used.
            this.pouName = string.Empty;
        }

        /// <summary>
        /// When cancel button pressed, close the view
        /// </summary>
        private void OnCancel()
        {
            this.Cancel?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Check add possblie
        /// </summary>
        /// <returns>true means can add</returns>
        private bool CanAddPou()
        {
            return this.IsValid;
        }

        /// <summary>
        /// Check POU name 
        /// </summary>
        /// <returns>check result string</returns>
        private string Check()
        {
            // Checks run in order and the first failure wins. A duplicated name is only reported
            // once the name itself is well formed.
            if (!IdentifierPattern.IsValidMultiLangIdentifier(this.pouName))
            {
                return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid");
            }

            if (!IdentifierPattern.IsLengthUnderLimit(this.pouName))
            {
                return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid");
            }

            // Keyword clashes are only rejected for standard projects. When IsStandardProject is
            // false a keyword can pass this step.
            if (this.IsStandardProject && !this.keyWordManager.IsValidObjectName(this.pouName))
            {
                return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid");
            }

            if (this.programmingProject.CheckIsObjectNameDuplicated(this.pouName))
            {
                return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated");
            }

            return CheckResult.Pass.ToString();
        }

        /// <summary>
        /// Set support task type list
        /// </summary>        
        private void SetSupportTaskTypeList()
        {
            // A fresh collection is assigned each time, so the binding sees a new list rather than
            // a mutated one. This method runs from the constructor and again on every language
            // change.
            TaskTypeSupportList = new ObservableCollection<EnumToMultiLanguage<TaskMode>>();
            foreach (var item in taskOptionManager.TaskTypeSupportList)
            {
                TaskTypeSupportList.Add(new EnumToMultiLanguage<TaskMode>(item));
            }

            // Cyclic is moved to the front because element 0 becomes the default selection below.
            // SingleOrDefault throws if the manager reports Cyclic more than once.
            var cyclicTaskType = TaskTypeSupportList.Where(x => x.Value == TaskMode.Cyclic).SingleOrDefault();
            if (cyclicTaskType != null)
            {
                TaskTypeSupportList.Move(TaskTypeSupportList.IndexOf(cyclicTaskType), 0);
            }

            // Ladder language only offers the cyclic task mode, so every other mode is stripped
            // from the list that was just built.
            if (pouLanguage == ProgrammingLanguage.LD)
            {
                var cycleModeList = TaskTypeSupportList.ToList();
                cycleModeList.RemoveAll(x => x.Value != TaskMode.Cyclic);
                TaskTypeSupportList = new ObservableCollection<EnumToMultiLanguage<TaskMode>>(cycleModeList);
            }

            // The selection is posted to the dispatcher rather than set directly, so it lands
            // after the bound combo box has picked up the new list. If TaskTypeSupportList is
            // empty, indexing [0] throws when the posted action runs, not here.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.SelectedTaskType = TaskTypeSupportList[0];
            }));
        }

        private void SetTaskList(object currentSelectedTaskType)
        {
            // The list is cleared in place because CorrespondTaskList is the instance the view
            // binds to.
            CorrespondTaskList.Clear();
			ObservableCollection<IecTask> TaskList;
            // On the PLC firmware platform the tasks are listed in the order returned by
            // GetAsSortedTask. Otherwise the task manager's own order is kept.
            if (DeviceOption.GetFwPlatform(this.DeviceInfoObject?.ProductType, this.DeviceInfoObject?.ProductSeries) == DeviceOption.E_FW_PLATFORM.isPLC)
            {
                TaskList = LanguageEditorUtility.GetAsSortedTask(programmingProject.TaskManager.TaskList);
            }
            else
            {
                TaskList = programmingProject.TaskManager.TaskList;
            }
            // Only tasks whose mode matches the chosen task type are kept. The argument is
            // expected to be an EnumToMultiLanguage<TaskMode>; any other object makes the cast
            // yield null and the filter throws.
            foreach (var iecTask in TaskList.Where(x => x.Type == (currentSelectedTaskType as EnumToMultiLanguage<TaskMode>).Value))
            {
                CorrespondTaskList.Add(iecTask);
            }

            if (CorrespondTaskList.Count > 0)
            {
                // The first matching task is picked as default through the dispatcher, after the
                // list change has reached the view. When no task matches, SelectedTask keeps its
                // previous value.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.SelectedTask = CorrespondTaskList[0];
                }));
            }

        }

        /// <summary>
        /// Set return type option list
        /// </summary>
        private void SetReturnTypeList()
        {
            this.returnTypeList.Clear();
            foreach (var itemBaseType in this.variableOptionManager.GetVarInputOutputBaseTypeList)
            {
                // Every array base type shows up under the single entry ARRAY. Its exact form is
                // chosen in the return type dialog.
                if (itemBaseType is ArrayType)
                {
                    this.returnTypeList.Add("ARRAY");
                }
                else
                {
                    this.returnTypeList.Add(itemBaseType.ToString());
                }
            }

            // The first entry becomes the default return type. It is written to the field
            // directly, so no change notification is raised.
            if (this.returnTypeList.Count() > 0)
            {
                this.selectedReturnType = this.returnTypeList.First();
            }
        }

        public string Error => error;

        /// <summary>
        /// Validity is decided by comparing the string from Check with the Pass text. Any message
        /// that happened to equal that text would count as valid.
        /// </summary>
        public bool IsValid { get { return Check() == CheckResult.Pass.ToString(); } }

        private string error = string.Empty;

        public string this[string columnName]
        {
            get
            {
                // error is reset on every lookup, so only the PouName column ever reports an
                // error. Error returns whatever the most recent lookup left.
                error = string.Empty;

                if (columnName == nameof(PouName))
                {
                    // Check returns either a localized message or the text of CheckResult.Pass.
                    // The pass text is turned into an empty string because WPF treats any
                    // non-empty string as a validation error.
                    error = Check();
                    if (error == CheckResult.Pass.ToString())
                        error = string.Empty;
                }

                // IsValid is announced on every validation query so bindings that depend on it are
                // refreshed as the name is edited.
                RaisePropertyChanged(() => IsValid);

                return error;
            }
        }
    }
}
