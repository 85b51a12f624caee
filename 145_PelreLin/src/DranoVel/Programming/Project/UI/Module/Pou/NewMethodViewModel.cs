/*
 * Backs a dialog that creates a new method under an existing POU, gathering its name, language,
 * access specifier, abstract flag, comment and return type, and validating the name through
 * IDataErrorInfo. The constructor fills defaults from the option manager and the owner POU. Data
 * binding reads the indexer for MethodName, which runs Check and raises IsValid, and the add
 * command is enabled by that same check. On add, the method is built by the project's factory,
 * registered with the owner's method manager and passed to AddMethod subscribers, while cancel
 * only raises the Cancel event.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Option;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.VariableTable;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Pou
{
    public class NewMethodViewModel : ViewModelBase, IDataErrorInfo
    {
        private string methodName;
        private PouType pouType = PouType.METHOD;
        private string comment = string.Empty;
        private ProgrammingLanguage pouLanguage;
        private ProgrammingProject programmingProject;
        private IPouOptionManager programmingOptionManager;
        private KeyWordManager keyWordManager;
        private ICommand cancelCommand;
        private ICommand addMethodCommand;
        private ObservableCollection<string> returnTypeList = new ObservableCollection<string>();
        private ICommand returnTypeViewCommand;
        private string selectedReturnType = string.Empty;
        private IVariableOptionManager variableOptionManager;
        private VarTypeParser varTypeParser;
        private POU methodOwner;
        private MethodManager methodManager;
        private bool isSupportOOP;
        private AccessSpecifier accessSpecifier;
        private bool isAbstract;

        public NewMethodViewModel(POU fbPou, IPouOptionManager programmingOptionManager, ProgrammingProject programmingProject, KeyWordManager keyWordManager, IVariableOptionManager variableOptionManager)
        {
            methodOwner = fbPou;
            methodManager = fbPou.MethodManager;
            ProgrammingOptionManager = programmingOptionManager;
            ProgrammingProject = programmingProject;
            varTypeParser = ProgrammingProject.ProgrammingFactory.VarTypeParser;
            KeyWordManager = keyWordManager;
            this.variableOptionManager = variableOptionManager;
            // The setter is called only for its change notifications. The value stays
            // PouType.METHOD, so the language and access lists built from it refresh.
            PouType = pouType;
            // Index 0 is read with no emptiness check, so the option manager must offer at least
            // one method language or construction throws.
            pouLanguage = programmingOptionManager.MethodLanguageSupportList[0];
            // The default name is built from "Method" by the owner POU so that it does not clash
            // with the owner's existing sub-objects.
            MethodName = fbPou.GetVaildSubObjNameWithoutDuplicate("Method");
            // The list is requested for the current PouType, which is METHOD here; when it is null
            // or empty, accessSpecifier keeps the enum's default value.
            if (AccessSpecifierSupportList?.Any() == true)
                accessSpecifier = AccessSpecifierSupportList[0];
            // The return-type list is filled last and writes the selection field directly, so no
            // SelectedReturnType notification is raised during construction.
            SetReturnTypeList();
        }

        public event EventHandler Cancel;

        public event Action<Method> AddMethod;

        public POU MethodOwner => methodOwner;

        public bool IsStandardProject { get; set; } = true;

        /// <summary>
        /// Notifications are raised only when the value actually changes, and both visibility flags
        /// depend on it.
        /// </summary>
        public bool IsSupportOOP
        {
            get { return isSupportOOP; }
            set
            {
                if (isSupportOOP != value)
                {
                    isSupportOOP = value;
                    RaisePropertyChanged("CanShowAccessSpecifier");
                    RaisePropertyChanged("CanShowAbstract");
                }
            }
        }

        public ObservableCollection<string> ReturnTypeList => returnTypeList;

        public string SelectedReturnType
        {
            get { return selectedReturnType; }
            set { SetProperty(ref selectedReturnType, value, () => SelectedReturnType); }
        }

        /// <summary>
        /// Shown only with OOP support and a non-empty access specifier list for the current
        /// PouType.
        /// </summary>
        public bool CanShowAccessSpecifier
        {
            get
            {
                if (!IsSupportOOP)
                    return false;

                return AccessSpecifierSupportList?.Any() == true;
            }
        }

        /// <summary>
        /// Shown only with OOP support and when the owning POU is a function block.
        /// </summary>
        public bool CanShowAbstract
        {
            get
            {
                if (!IsSupportOOP)
                    return false;

                return methodOwner?.PouType == PouType.FUNCTION_BLOCK;
            }
        }

        public bool IsAbstract
        {
            get { return isAbstract; }
            set
            {
                isAbstract = value;
                RaisePropertyChanged("IsAbstract");
            }
        }

        public string MethodName
        {
            get
            {
                return methodName;
            }

            set
            {
                methodName = value;
                RaisePropertyChanged("MethodName");
            }
        }

        public string Comment
        {
            get
            {
                return comment;
            }

            set
            {
                comment = value;
                RaisePropertyChanged("Comment");
            }
        }

        /// <summary>
        /// The setter always raises, even for an unchanged value, so that the lists derived from
        /// pouType are read again.
        /// </summary>
        public PouType PouType
        {
            get
            {
                return pouType;
            }

            set
            {
                pouType = value;
                RaisePropertyChanged("PouType");
                RaisePropertyChanged("CanShowAccessSpecifier");
                RaisePropertyChanged("LanguageSupportList");
                RaisePropertyChanged("AccessSpecifierSupportList");
                RaisePropertyChanged("PouLanguage");
            }
        }

        public ProgrammingLanguage PouLanguage
        {
            get
            {
                return pouLanguage;
            }

            set
            {
                pouLanguage = value;
                RaisePropertyChanged("PouLanguage");
            }
        }

        public AccessSpecifier AccessSpecifier
        {
            get
            {
                return accessSpecifier;
            }

            set
            {
                accessSpecifier = value;
                RaisePropertyChanged("AccessSpecifier");
            }
        }

        public ProgrammingProject ProgrammingProject
        {
            get
            {
                return programmingProject;
            }
            set { programmingProject = value; }
        }

        public IPouOptionManager ProgrammingOptionManager
        {
            get
            {
                return programmingOptionManager;
            }

            set
            {
                programmingOptionManager = value;
                RaisePropertyChanged("PouTypeSupportList");
                RaisePropertyChanged("LanguageSupportList");
                RaisePropertyChanged("AccessSpecifierSupportList");
                RaisePropertyChanged("CanShowAccessSpecifier");
                RaisePropertyChanged("PouType");
                RaisePropertyChanged("PouLanguage");
            }
        }

        public KeyWordManager KeyWordManager
        {
            get
            {
                return keyWordManager;
            }

            set
            {
                keyWordManager = value;
            }
        }

        /// <summary>
        /// These three lists are fetched from the option manager on every read and are null while
        /// no manager is set; the language and access lists depend on pouType.
        /// </summary>
        public ObservableCollection<PouType> PouTypeSupportList => programmingOptionManager?.PouTypeSupportList;

        public ObservableCollection<ProgrammingLanguage> LanguageSupportList => programmingOptionManager?.GetPouLanguageSupport(pouType);

        public ObservableCollection<AccessSpecifier> AccessSpecifierSupportList => programmingOptionManager?.GetAccessSpecifierSupport(pouType);

        /// <summary>
        /// Created once on first access, with CanAddMethod as its guard, so each can-execute query
        /// runs the full name check again.
        /// </summary>
        public ICommand AddMethodCommand
        {
            get
            {
                return
                    addMethodCommand ?? (addMethodCommand = DelegateCommandFactory.Create(OnAddMethod, CanAddMethod));
            }
        }

        public ICommand CancelCommand
        {
            get { return cancelCommand ?? (cancelCommand = DelegateCommandFactory.Create(OnCancel, true)); }
        }

        public ICommand ReturnTypeViewCommand
        {
            get
            {
                return returnTypeViewCommand ?? (returnTypeViewCommand = DelegateCommandFactory.Create(OnReturnTypeView, true));
            }
        }

        /// <summary>
        /// Opens a modal popup to change the return type, seeded with the current selection and the
        /// shared returnTypeList; Confirmed stores the chosen type and closes the window, Cancel
        /// only closes it.
        /// </summary>
        public void OnReturnTypeView()
        {
            // Nothing opens while no return type is selected, which is the case when
            // SetReturnTypeList found no types.
            if (!string.IsNullOrEmpty(selectedReturnType))
            {
                DataTypeView control = new DataTypeView();
                PopupWindowView window = new PopupWindowView()
                {
                    Title = UIFrameworkManager.LanguageManager.GetString("PRG_BASICDESIGNER_VARIABLE_DATA_TYPE"),
                    CustomContent = control,
                    ResizeMode = System.Windows.ResizeMode.NoResize,
                    SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
                    Owner = System.Windows.Window.GetWindow(System.Windows.Application.Current.MainWindow)
                };

                ReturnTypeViewModel returnTypeViewModel = new ReturnTypeViewModel(selectedReturnType, this.returnTypeList, this.variableOptionManager.GetFuncArrayBaseTypeList, this.ProgrammingProject.PouManager.GetFbPouList(), this.ProgrammingProject.DutManager.DataTypeList, this.variableOptionManager, this.ProgrammingProject.ProgrammingFactory.VarTypeParser);

                control.DataContext = returnTypeViewModel;
                returnTypeViewModel.Confirmed += (string returnType) =>
                {
                    this.SelectedReturnType = returnType;
                    window.Close();
                };

                returnTypeViewModel.Cancel += (object s, EventArgs e) => { window.Close(); };

                window.KeyDown += (object s, System.Windows.Input.KeyEventArgs args) => returnTypeViewModel.OnKeyDown(args);
                window.ShowIcon = false;
                // ShowDialog blocks until one of the handlers above closes the window.
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Re-raises notifications for the type and language lists and the current selections so
        /// that bound controls read them again; no values change here.
        /// </summary>
        public void LanguageChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged("PouTypeSupportList");
            RaisePropertyChanged("LanguageSupportList");
            RaisePropertyChanged("PouType");
            RaisePropertyChanged("PouLanguage");
        }

        /// <summary>
        /// Enter goes through the same validity check as the add command, so an invalid name is
        /// never submitted from the keyboard.
        /// </summary>
        public void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
                OnCancel();
            else if (e.Key == System.Windows.Input.Key.Return && CanAddMethod())
                OnAddMethod();
        }

        /// <summary>
        /// All properties are set before the method is registered, so AddMethod subscribers receive
        /// a fully configured method that is already in the owner's manager.
        /// </summary>
        private void OnAddMethod()
        {
            Method method = programmingProject.ProgrammingFactory.GetMethod(MethodName, PouLanguage);
            method.AccessSpecifier = AccessSpecifier;
            method.IsAbstract = IsAbstract;
            method.Comment = Comment;
            // The return type is applied only when the parser recognizes the selected text;
            // otherwise the method keeps whatever return type the factory gave it.
            if (varTypeParser.TryGetVariableTableType(SelectedReturnType, out BaseType returnType))
                method.PouInterface.ReturnType = returnType;

            methodManager.AddMethod(method);
            AddMethod?.Invoke(method);

            // Clears the backing field directly, with no MethodName notification.
            methodName = string.Empty;
        }

        private void OnCancel()
        {
            Cancel?.Invoke(this, new EventArgs());
        }

        private bool CanAddMethod()
        {
            return IsValid;
        }

        /// <summary>
        /// Returns a localized error message, or the text of CheckResult.Pass when the name
        /// passes. The checks run in order and stop at the first failure, so a duplicate is
        /// reported only for a name that is otherwise acceptable.
        /// </summary>
        private string Check()
        {
            // The first three failures produce the same message, so the user is not told which
            // rule was broken.
            if (!IdentifierPattern.IsValidMultiLangIdentifier(MethodName))
                return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid");

            if (!IdentifierPattern.IsLengthUnderLimit(MethodName))
                return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid");

            if (!keyWordManager.IsValidObjectName(MethodName))
                return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid");

            // Duplicates are checked against the owning POU's sub-objects, the same scope used to
            // pick the default name.
            if (methodOwner.CheckSubObjectNameDuplicated(MethodName))
                return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated");

            // Success is signalled by the text of CheckResult.Pass, and IsValid and the indexer
            // compare against that same string.
            return CheckResult.Pass.ToString();
        }

        /// <summary>
        /// Every array type becomes the single label "ARRAY", and other types use their ToString
        /// text; for example, types A, an array and B give A's text, "ARRAY" and B's text, and A's
        /// text becomes the selection.
        /// </summary>
        private void SetReturnTypeList()
        {
            returnTypeList.Clear();
            foreach (BaseType type in this.variableOptionManager.GetVarInputOutputBaseTypeList)
            {
                if (type is ArrayType)
                    returnTypeList.Add("ARRAY");
                else
                    returnTypeList.Add(type.ToString());
            }

            if (returnTypeList.Count() > 0)
            {
                selectedReturnType = returnTypeList.First();
            }
        }

        /// <summary>
        /// Holds the message from the most recent indexer lookup, which is what Error returns.
        /// </summary>
        string error = string.Empty;

        public string Error => error;

        /// <summary>
        /// Runs the full check again on every read; the value is not cached.
        /// </summary>
        public bool IsValid => Check() == CheckResult.Pass.ToString();

        /// <summary>
        /// Only MethodName is validated, and every other column returns an empty string; a passing
        /// check is also turned into an empty string because an empty string means no error to
        /// binding.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                error = string.Empty;
                if (columnName == "MethodName")
                {
                    error = Check();
                    if (error == CheckResult.Pass.ToString())
                    {
                        error = string.Empty;
                    }
                }

                // Raising IsValid on every lookup keeps bindings to it in step with the name being
                // typed.
                RaisePropertyChanged(() => IsValid);
                return error;
            }
        }
    }
}
