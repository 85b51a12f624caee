/*
 * Provides a grid dialog for renaming global and local variables whose names are invalid, showing
 * a proposed new name for each one. VarRenameViewModel builds one RenameVariable row per invalid
 * variable, locals first and then globals, and suggests names that avoid existing declarations;
 * the view reads it from its DataContext. When the user edits a new name, the view's cell
 * validation checks name syntax, keywords, and clashes both with existing variables and with other
 * pending renames in the same scope. GenerateRenameResultDic groups the final rows by POU name or
 * "Global", and the Confirm event fires when the confirm command runs.
 */
using PelreLin.DranoVel.CornerProgramming.Converter;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Project.Instance;
using DevExpress.Xpf.Grid;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelreLin.DranoVel.CornerProgramming.View
{
    /// <summary>
    /// VarRenameView.xaml 的交互逻辑
    /// </summary>
    public partial class VarRenameView : UserControl
    {
        private GlobalVarManager globalVarManager;
        private KeyWordManager keyWordManager;
        private VarRenameViewModel viewModel;

        public VarRenameView(GlobalVarManager globalVarManager, KeyWordManager keyWordManager)
        {
            InitializeComponent();
            // Rows are grouped by their RenameVarRange property; the group headers are translated
            // in RenameGridControl_CustomGroupDisplayText.
            RenameGridControl.GroupBy("RenameVarRange");
            this.globalVarManager = globalVarManager;
            this.keyWordManager = keyWordManager;
        }

        #region method

        /// <summary>
        /// Checks run in order: empty name, syntax, keyword, then duplicates. The syntax and
        /// keyword checks do not return, so a failing keyword check overwrites the syntax error
        /// text, while any duplicate failure returns at once.
        /// </summary>
        private void NewName_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Re-read on every validation so the handler always uses the view model that is
            // currently bound.
            viewModel = this.DataContext as VarRenameViewModel;
            if (!string.IsNullOrEmpty(e.Value as string))
            {
                var newName = e.Value as string;
                // An empty error string means the name passes the syntax check.
                var errorMessage = PelreLin.DranoVel.Tag.Helper.ValidationNameHelper.GetNameError(newName, 42);
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorMessage;
                    e.Handled = true;
                }
                // The name is upper-cased first, so every casing of a name reaches the keyword
                // check in the same form.
                if (!keyWordManager.IsValidObjectName(newName.ToUpper()))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_WARNING_USE_KEYWORD");
                    e.Handled = true;
                }

                // The duplicate checks need the row being edited; if that row is not a
                // RenameVariable, they are skipped.
                var rowData = RenameGridControl.GetRow(e.RowHandle) as RenameVariable;
                if (rowData != null)
                {
                    if (rowData.POU != null)
                    {
                        // A local row is checked first against the variables already declared in
                        // its POU, then against the new names of other rows of the same POU.
                        if (rowData.POU?.CheckVarNameDuplicated(newName) == true)
                        {
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_VAR_DUPLICATED_LOCAL");
                            e.Handled = true;
                            return;
                        }
                        else if (viewModel.CheckRenameDuplicated(newName, rowData))
                        {
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_VAR_DUPLICATED_LOCAL_RENAMED");
                            e.Handled = true;
                            return;
                        }
                    }
                    else if (rowData.POU == null)
                    {
                        if (globalVarManager.CheckNameDuplicated(newName))
                        {
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_VAR_DUPLICATED_GLOBAL");
                            e.Handled = true;
                            return;
                        }
                        else if (viewModel.CheckRenameDuplicated(newName, rowData))
                        {
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_VAR_DUPLICATED_GLOBAL_RENAMED");
                            e.Handled = true;
                            return;
                        }
                    }
                }
            }
            else
            {
                // Null or empty input is rejected; a non-string cell value also lands here,
                // because the as-cast turns it into null.
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_VAR_NAME_EMPTY");
                e.Handled = true;
            }
        }
        #endregion

        /// <summary>
        /// Maps the raw group values "Local" and "Global" to localized headers; any other value
        /// keeps its default text.
        /// </summary>
        private void RenameGridControl_CustomGroupDisplayText(object sender, CustomGroupDisplayTextEventArgs e)
        {
            if (e.Column.FieldName == "RenameVarRange")
            {
                if (e.Value.ToString() == "Local")
                {
                    e.DisplayText = UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_VAR_LOCAL");
                }
                else if (e.Value.ToString() == "Global")
                {
                    e.DisplayText = UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_VAR_GLOBAL");
                }
            }
        }
    }

    /// <summary>
    /// Holds the rows shown by VarRenameView and answers its duplicate checks; the collection is
    /// filled only once, in the constructor.
    /// </summary>
    public class VarRenameViewModel
    {
        private ObservableCollection<RenameVariable> totalVariableCollection;
        private GlobalVarManager globalVarManager;
        private KeyWordManager keyWordManager;

        public ObservableCollection<RenameVariable> TotalVariableCollection => totalVariableCollection;

        public VarRenameViewModel(List<Tag.Variable> invalidGlobVarList, List<InvalidVarPOU> invalidLocalVarList, GlobalVarManager globalVarManager, KeyWordManager keyWordManager)
        {
            this.totalVariableCollection = new ObservableCollection<RenameVariable>();
            this.globalVarManager = globalVarManager;
            this.keyWordManager = keyWordManager;

            // Locals are added before globals, which sets the initial row order in the collection.
            InitLocalVarCollection(invalidLocalVarList);
            InitGlobalVarCollection(invalidGlobVarList);
        }
        /// <summary>
        /// A null list adds nothing; otherwise every invalid variable of every listed POU gets one
        /// row with a suggested name that is free within that POU.
        /// </summary>
        public void InitLocalVarCollection(List<InvalidVarPOU> invalidLocalVarList)
        {
            if (invalidLocalVarList != null)
            {
                foreach (var item in invalidLocalVarList)
                {
                    //invalideVarPOU包括POUName和varlist
                    foreach (var var in item.InvalidVarList)
                    {
                        //varlist和POUName
                        var renameVariable = new RenameVariable(var, item.POU, RenameVarRange.Local);
                        // When GetNameError returns exactly the numeric-first-character message,
                        // "Var_" is prefixed before asking the POU for a free name, so "1Speed" is
                        // suggested from "Var_1Speed". Any other name is passed unchanged. The
                        // check compares localized text, and both sides come from the same
                        // language manager.
                        if (string.Equals(PelreLin.DranoVel.Tag.Helper.ValidationNameHelper.GetNameError(var.Name, 42), PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_VAR_NUMERIC_AT_FIRST_CHARACTER_VIOLATION")))
                        {
                            renameVariable.NewName = item.POU.GetVaildCopyLocalVarNameWithoutDuplicate("Var_" + var.Name);
                        }
                        else
                        {
                            renameVariable.NewName = item.POU.GetVaildCopyLocalVarNameWithoutDuplicate(var.Name);
                        }
                        totalVariableCollection.Add(renameVariable);
                    }
                }
            }
        }

        /// <summary>
        /// Works the same way as the local case, but suggestions come from the global variable
        /// manager and the rows carry no POU.
        /// </summary>
        public void InitGlobalVarCollection(List<Tag.Variable> invalidGlobVarList)
        {
            if (invalidGlobVarList != null)
            {
                foreach (var var in invalidGlobVarList)
                {
                    var renameVariable = new RenameVariable(var, null, RenameVarRange.Global);
                    if (string.Equals(PelreLin.DranoVel.Tag.Helper.ValidationNameHelper.GetNameError(var.Name, 42), PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_VAR_NUMERIC_AT_FIRST_CHARACTER_VIOLATION")))
                    {

                        renameVariable.NewName = globalVarManager.GetVaildGlobalVarNameWithoutDuplicate("Var_" + var.Name);
                    }
                    else
                    {
                        renameVariable.NewName = globalVarManager.GetVaildGlobalVarNameWithoutDuplicate(var.Name);
                    }
                    totalVariableCollection.Add(renameVariable);
                }
            }
        }

        /// <summary>
        /// Returns true for a null name. Otherwise it collects the rows in the same scope (same
        /// POU, or no POU for globals) whose NewName equals newName exactly and reports a duplicate
        /// if any remain. Example: if two rows in the same POU both propose "Var_1", each reports
        /// true for "Var_1".
        /// </summary>
        public bool CheckRenameDuplicated(string newName, RenameVariable var)
        {
            bool isDuplicated = true;
            if (newName != null)
            {
                if (var.POU != null)
                {
                    List<RenameVariable> renameVarList = this.totalVariableCollection.Where(renameVariable => renameVariable.POU == var.POU).Where(renameVariable => renameVariable.NewName == newName).ToList();
                    // Removing the row being checked keeps it from clashing with its own current
                    // NewName.
                    renameVarList.Remove(var);
                    if (renameVarList.Count() == 0)
                    {
                        isDuplicated = false;
                    }
                }
                else
                {
                    List<RenameVariable> renameVarList = this.totalVariableCollection.Where(renameVariable => renameVariable.POU == null).Where(renameVariable => renameVariable.NewName == newName).ToList();
                    renameVarList.Remove(var);
                    if (renameVarList.Count() == 0)
                    {
                        isDuplicated = false;
                    }
                }
            }
            return isDuplicated;
        }

        /// <summary>
        /// Keys are POU names, plus "Global" for rows without a POU, and each list keeps the
        /// collection order. An exception while grouping shows an error message box and returns
        /// whatever had been grouped so far.
        /// </summary>
        public Dictionary<string, List<RenameVariable>> GenerateRenameResultDic()
        {
            Dictionary<string, List<RenameVariable>> renameResultDic = new Dictionary<string, List<RenameVariable>>();
            try
            {
                foreach (var item in this.totalVariableCollection)
                {
                    // The key for a group is created when the first row of that group is reached.
                    if (item.POU == null && !renameResultDic.ContainsKey("Global"))
                    {
                        renameResultDic.Add("Global", new List<RenameVariable>());
                    }
                    else if (item.POU != null && !renameResultDic.ContainsKey(item.POU.Name))
                    {
                        renameResultDic.Add(item.POU.Name, new List<RenameVariable>());
                    }

                    if (item.POU == null)
                    {
                        renameResultDic["Global"].Add(item);
                    }
                        
                    else
                    {
                        if (renameResultDic.ContainsKey(item.POU.Name))
                        {
                            renameResultDic[item.POU.Name].Add(item);
                        }
                            
                    }
                }
            }
            catch (Exception)
            {
                string message = UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_MSG_PROJECT_FILE_FORMAT_IS_WRONG") + ": " + UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_FAILED") + " " + UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_VARIABLE_RENAME");
                string title = UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                UIFramework.Modules.MessageBox.MessageBoxService.Show(message, title, MessageBoxImage.Error);
            }

            return renameResultDic;
        }
        /// <summary>
        /// Raised when ConfirmCommand executes; nothing happens if no handler is attached.
        /// </summary>
        public event Action Confirm;

        private ICommand confirmCommand;
        /// <summary>
        /// The command is created on first access and then reused; its can-execute check,
        /// CanButtonExecute, always returns true.
        /// </summary>
        public ICommand ConfirmCommand => confirmCommand ?? (confirmCommand = UIFramework.Mvvm.DelegateCommandFactory.Create(OnConfirm, CanButtonExecute));

        private void OnConfirm()
        {
            Confirm?.Invoke();
        }

        private bool CanButtonExecute()
        {
            return true;
        }
    }

    /// <summary>
    /// One grid row: the original variable, its owning POU (null for globals), its scope, and the
    /// NewName that the user can edit.
    /// </summary>
    public class RenameVariable : UIFramework.Mvvm.ViewModelBase
    {
        private Tag.Variable variable;
        private Programming.Project.Type.POU pou;

        /// <summary>
        /// Returns an empty string for global rows, which have no POU.
        /// </summary>
        public string POUName
        {
            get
            {
                if (pou != null)
                {
                    return pou.Name;
                }
                return string.Empty;
            }
        }

        public Programming.Project.Type.POU POU => pou;

        public string VariableName
        {
            get
            {
                return variable.Name;
            }
        }

        /// <summary>
        /// Unset until InitLocalVarCollection or InitGlobalVarCollection assigns the suggested
        /// name; after that it holds the user's edits.
        /// </summary>
        public string NewName
        {
            get
            {
                return GetProperty(() => NewName);
            }
            set
            {
                SetProperty(() => NewName, value);
            }
        }

        public RenameVarRange RenameVarRange
        {
            get
            {
                return GetProperty(() => RenameVarRange);
            }
            set
            {
                SetProperty(() => RenameVarRange, value);
            }
        }

        /// <summary>
        /// The variable and POU are stored as given; VariableName reads the variable's Name, so the
        /// variable passed in must not be null.
        /// </summary>
        public RenameVariable(Tag.Variable var, Programming.Project.Type.POU pou, RenameVarRange range)
        {
            this.variable = var;
            this.RenameVarRange = range;
            this.pou = pou;
        }
    }
}
