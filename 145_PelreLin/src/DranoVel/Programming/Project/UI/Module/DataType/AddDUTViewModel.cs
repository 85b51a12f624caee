/*
 * Backs a dialog that creates a new data unit type (struct, enum or union) in the project. The
 * constructor pre-fills a name from "DUT" through the project's duplicate-free naming helper.
 * Validation runs through IDataErrorInfo: the DutName indexer calls Check, stores the message in
 * Error and notifies IsValid, which also gates AddDutCommand and the Enter key. OnAddDut builds
 * the type from the chosen DutType, gives it a code template, adds it to the project's DutManager
 * list and then raises AddDut. Escape and the cancel command only raise Cancel.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.TextEditor.Function;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Programming.TextEditor;
using StringPattern = PelreLin.DranoVel.Programming.Utility.StringPattern;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.DataType
{
    public class AddDUTViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Raised by the cancel command or the Escape key; the view model does nothing else on
        /// cancel.
        /// </summary>
        public event Action Cancel;
        /// <summary>
        /// Raised after the new type has already been added to the project's DataTypeList.
        /// </summary>
        public event Action<Tag.DataType> AddDut;

        private string error = string.Empty;
        private string dutName;
        private string comment;
        private DutType type;
        private ProgrammingProject programmingProject;
        private KeyWordManager keyWordManager;
        private ICommand cancelCommand;
        private ICommand addDutCommand;

        public ICommand AddDutCommand
        {
            // Created once on first access; its can-execute delegates to CanAddDut, that is, to
            // IsValid.
            get { return this.addDutCommand ?? (this.addDutCommand = DelegateCommandFactory.Create(this.OnAddDut, this.CanAddDut)); }
        }

        public ICommand CancelCommand
        {
            get { return this.cancelCommand ?? (this.cancelCommand = DelegateCommandFactory.Create(this.OnCancel, true)); }
        }

        public string DutName
        {
            get { return this.dutName; }
            set
            {
                this.dutName = value;
                this.RaisePropertyChanged("DutName");
            }
        }

        public string Comment
        {
            get { return this.comment; }
            set
            {
                this.comment = value;
                this.RaisePropertyChanged("Comment");
            }
        }

        public DutType Type
        {
            get { return this.type; }
            set
            {
                this.type = value;
                this.RaisePropertyChanged("Type");
            }
        }

        public ProgrammingProject ProgrammingProject
        {
            get { return this.programmingProject; }
            set { this.programmingProject = value; }
        }

        public KeyWordManager KeyWordManager
        {
            get { return this.keyWordManager; }

            set { this.keyWordManager = value; }
        }

        public AddDUTViewModel(ProgrammingProject programmingProject, KeyWordManager keyWordManager)
        {
            this.ProgrammingProject = programmingProject;
            this.KeyWordManager = keyWordManager;
            if (string.IsNullOrEmpty(this.dutName))
            {
                // Seeds the name from "DUT" using the project's helper for names without
                // duplicates.
                this.DutName = programmingProject.GetVaildNameWithoutDuplicate("DUT");
            }
        }

        /// <summary>
        /// Adds the type to the project's list before raising AddDut, so listeners see it already
        /// registered. Check is not re-run here; the command and OnKeyDown both gate on CanAddDut.
        /// </summary>
        void OnAddDut()
        {
            Tag.DataType dut = new Tag.DataType(this.dutName, GetDutType(), AccessSpecifier.PUBLIC, false);
            SetCodeTemplate(dut);
            dut.Comment = this.comment;
            this.programmingProject.DutManager.DataTypeList.Add(dut);
            AddDut?.Invoke(dut);
        }

        /// <summary>
        /// Chooses the template kind from the runtime type of BaseType; any other base type leaves
        /// CodeSection as the DataType constructor set it.
        /// </summary>
        void SetCodeTemplate(Tag.DataType dut)
        {
            if (dut?.BaseType is EnumType)
            {
                dut.CodeSection = TextEditorUtility.GeCodeTemplate(TextEditorUtility.CodeTemplateType.Enum, dut.Name);
            }
            else if (dut?.BaseType is StructType)
            {
                dut.CodeSection = TextEditorUtility.GeCodeTemplate(TextEditorUtility.CodeTemplateType.Struct, dut.Name);
            }
            else if (dut?.BaseType is UnionType)
            {
                dut.CodeSection = TextEditorUtility.GeCodeTemplate(TextEditorUtility.CodeTemplateType.Union, dut.Name);
            }
        }

        /// <summary>
        /// Maps the DutType choice to a new base type instance; a value other than Struct, Enum or
        /// Union yields null.
        /// </summary>
        BaseType GetDutType()
        {
            if (this.Type == DutType.Struct)
            {
                return new StructType();
            }
            if (this.Type == DutType.Enum)
            {
                return new EnumType();
            }
            if (this.Type == DutType.Union)
            {
                return new UnionType();
            }
            return null;
        }

        void OnCancel()
        {
            Cancel?.Invoke();
        }

        bool CanAddDut()
        {
            return this.IsValid;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: length limit, identifier syntax,
        /// keyword rules, then duplicates in the project. The first three share one invalid-name
        /// message. Success is returned as the string form of CheckResult.Success, which callers
        /// compare as a string.
        /// </summary>
        string Check()
        {
            if (!StringPattern.IdentifierPattern.IsLengthUnderLimit(this.dutName))
            {
                return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid");
            }
            if (!StringPattern.IdentifierPattern.IsValidMultiLangIdentifier(this.dutName))
            {
                return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid");
            }

            if (!this.keyWordManager.IsValidObjectName(this.dutName))
            {
                return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid");
            }
            if (this.programmingProject.CheckIsObjectNameDuplicated(this.dutName))
            {
                return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated");
            }
            return CheckResult.Success.ToString();
        }

        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.OnCancel();
            }
            else if (e.Key == Key.Return)
            {
                // Enter uses the same validity gate as the Add button, so an invalid name does
                // nothing.
                if (this.CanAddDut())
                {
                    OnAddDut();
                }

            }
        }

        #region IDataErrorInfo members
        /// <summary>
        /// Holds the message from the most recent indexer call, or an empty string when the name
        /// passed.
        /// </summary>
        public string Error
        {
            get { return this.error; }
        }

        public bool IsValid
        {
            get
            {
                return this.Check() == CheckResult.Success.ToString();
            }
        }

        /// <summary>
        /// WPF queries this indexer per bound property; only "DutName" is validated, and any other
        /// name returns empty. Bindings to IsValid are notified after every call.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                this.error = string.Empty;
                switch (columnName)
                {
                    case "DutName":
                        this.error = Check();
                        // A success result becomes an empty string because WPF shows any non-empty
                        // value as a validation error.
                        if (this.error == CheckResult.Success.ToString())
                        {
                            this.error = string.Empty;
                        }
                        break;
                }
                this.RaisePropertyChanged(() => this.IsValid);
                return this.error;
            }
        }
        #endregion
    }
}
