/*
 * Builds the rename dialog for variables whose names were found invalid, proposes a repaired name
 * for each, and keeps the OK button enabled only while all proposed names are acceptable. The
 * constructor adds local variables first, grouped by their POU, and then global variables. Each
 * row gets DisableOkBtnIfInvalid as its callback, so any edit to a NewName re-runs the full
 * duplicate and rule check over every row. The Cancel and Confirm commands only raise events. The
 * caller then reads the outcome through GenerateRenameResultDic, which groups the rows under their
 * POU name or under "Global".
 */
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Converter.ISP;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace PelreLin.DranoVel.IspProgramming.Project
{
    public class VarRenameViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the rows for both scopes, with locals before globals. A null POU is what marks a
        /// row as global in every later check.
        /// </summary>
        private ObservableCollection<RenameVariable> totalVariableCollection;

        private GlobalVarManager globalVarManager;
        private KeyWordManager keyWordManager;

        private ICommand cancelCommand;
        private ICommand confirmCommand;

        public event Action Cancel;
        public event Action Confirm;


        public ObservableCollection<RenameVariable> TotalVariableCollection
        {
            get { return this.totalVariableCollection; }
        }

        public ICommand CancelCommand
        {
            get
            {
                // Each command is created on first access and then cached. Because
                // CanButtonExecute returns true, the commands never disable themselves, and the OK
                // button's state comes from CanOKEnabled instead.
                return this.cancelCommand ?? (this.cancelCommand = DelegateCommandFactory.Create(this.OnCancel, this.CanButtonExecute));
            }
        }

        private void OnCancel()
        {
            Cancel?.Invoke();
        }

        public ICommand ConfirmCommand
        {
            get
            {
                return this.confirmCommand ?? (this.confirmCommand = DelegateCommandFactory.Create(this.OnConfirm, this.CanButtonExecute));
            }
        }

        private void OnConfirm()
        {
            Confirm?.Invoke();
        }

        private bool CanButtonExecute()
        {
            return true;
        }

        public bool CanOKEnabled
        {
            get { return this.GetProperty(() => CanOKEnabled); }
            set { this.SetProperty(() => CanOKEnabled, value); }
        }

        public bool CanCancelVisible { get; set; } = true;

        public VarRenameViewModel(List<Variable> invalidGlobVarList, List<InvalidVarPOU> invalidLocalVarList,
            GlobalVarManager globalVarManager, KeyWordManager keyWordManager)
        {
            this.totalVariableCollection = new ObservableCollection<RenameVariable>();
            this.globalVarManager = globalVarManager;
            this.keyWordManager = keyWordManager;
            // This is only a starting value. The call at the end of the constructor replaces it
            // once all rows exist.
            this.CanOKEnabled = true;
            this.InitLocalVarCollection(invalidLocalVarList);
            this.InitGlobalVarCollection(invalidGlobVarList);
            // Setting NewName while the rows are being added already fires this check against a
            // partly filled collection. Running it again here gives the result for the complete
            // set.
            this.DisableOkBtnIfInvalid();
        }

        public void InitLocalVarCollection(List<InvalidVarPOU> invalidLocalVarList)
        {
            if (invalidLocalVarList != null)
            {
                foreach (InvalidVarPOU pair in invalidLocalVarList)
                {
                    foreach (var var in pair.InvalidVarList)
                    {
                        RenameVariable result = new RenameVariable(var, pair.POU, RenameVarRange.Local) { DisableOkBtnIfInvalid = DisableOkBtnIfInvalid };
                        // The reason text is compared against localized messages, so each branch
                        // depends on GetNameError returning exactly those localized strings. The
                        // same second argument, 42, is passed again when proposed names are
                        // re-checked.
                        string inValidReason = ValidationNameHelper.GetNameError(var.Name, 42);
                        if (string.Equals(inValidReason, UIFrameworkManager.LanguageManager.GetString("PRG_VAR_NUMERIC_AT_FIRST_CHARACTER_VIOLATION")))
                        {
                            // A name that starts with a digit gets a "Var_" prefix, for example
                            // "1abc" becomes "Var_1abc". That candidate goes to the POU's helper,
                            // and its result becomes the proposed name.
                            result.NewName = pair.POU.GetVaildCopyLocalVarNameWithoutDuplicate("Var_" + var.Name);
                        }
                        else if (string.Equals(inValidReason, UIFrameworkManager.LanguageManager.GetString("PRG_VAR_SPECIAL_CHARACTERS_VIOLATION")))
                        {
                            // A name that is exactly "???" gets the bare base "Var" and no
                            // prefixed copy.
                            if (var.Name == "???")
                            {
                                result.NewName = pair.POU.GetVaildCopyLocalVarNameWithoutDuplicate("Var");
                            }
                            else
                            {
                                // Full-width parentheses are stripped before prefixing, for
                                // example "a（1）" becomes "a1" and then "Var_a1".
                                string temp = RemoveWholeShapeSymb(var.Name);
                                result.NewName = pair.POU.GetVaildCopyLocalVarNameWithoutDuplicate("Var_" + temp);
                            }
                        }
                        else
                        {
                            // Any other reason, including no error at all, keeps the original name
                            // as the base passed to the helper.
                            result.NewName = pair.POU.GetVaildCopyLocalVarNameWithoutDuplicate(var.Name);
                        }

                        this.totalVariableCollection.Add(result);
                    }
                }
            }
        }


        /// <summary>
        /// This mirrors InitLocalVarCollection, but it asks the global variable manager for names
        /// and stores a null POU.
        /// </summary>
        public void InitGlobalVarCollection(List<Variable> invalidGlobVarList)
        {
            if (invalidGlobVarList != null)
            {
                foreach (var globVar in invalidGlobVarList)
                {
                    RenameVariable result = new RenameVariable(globVar, null, RenameVarRange.Global) { DisableOkBtnIfInvalid = DisableOkBtnIfInvalid };
                    string inValidReason = ValidationNameHelper.GetNameError(globVar.Name, 42);
                    if (string.Equals(inValidReason, UIFrameworkManager.LanguageManager.GetString("PRG_VAR_NUMERIC_AT_FIRST_CHARACTER_VIOLATION")))
                    {
                        result.NewName = globalVarManager.GetVaildGlobalVarNameWithoutDuplicate("Var_" + globVar.Name);
                    }
                    else if (string.Equals(inValidReason, UIFrameworkManager.LanguageManager.GetString("PRG_VAR_SPECIAL_CHARACTERS_VIOLATION")))
                    {
                        if (globVar.Name == "???")
                        {
                            result.NewName = globalVarManager.GetVaildGlobalVarNameWithoutDuplicate("Var");
                        }
                        else
                        {
                            string temp = RemoveWholeShapeSymb(globVar.Name);
                            result.NewName = globalVarManager.GetVaildGlobalVarNameWithoutDuplicate("Var_" + temp);
                        }
                    }
                    else
                    {
                        result.NewName = globalVarManager.GetVaildGlobalVarNameWithoutDuplicate(globVar.Name);
                    }

                    this.totalVariableCollection.Add(result);
                }
            }
        }

        private string RemoveWholeShapeSymb(string text)
        {
            text = text.Replace("（", "");
            text = text.Replace("）", "");
            return text;
        }

        /// <summary>
        /// Returns true when another row in the same scope, meaning the same POU object or the
        /// global rows, already proposes newName. A null newName also counts as a duplicate. The
        /// row itself is removed from the matches so its own name is not counted.
        /// </summary>
        public bool CheckRenameDuplicated(string newName, RenameVariable var)
        {
            bool hasDup = true;
            if (newName != null)
            {
                if (var.POU != null)
                {
                    var sameNameList = totalVariableCollection.Where(renameVariable => renameVariable.POU == var.POU).Where(renameVariable => renameVariable.NewName == newName).ToList();
                    sameNameList.Remove(var);

                    if (sameNameList.Count() == 0)
                    {
                        hasDup = false;
                    }
                }
                else
                {
                    var sameNameList = totalVariableCollection.Where(renameVariable => renameVariable.POU == null).Where(renameVariable => renameVariable.NewName == newName).ToList();
                    sameNameList.Remove(var);

                    if (sameNameList.Count() == 0)
                    {
                        hasDup = false;
                    }
                }
            }

            return hasDup;
        }

        public void DisableOkBtnIfInvalid()
        {
            // The OK button is enabled only when no two rows clash and every proposed name passes
            // the rule, keyword and existing-name checks.
            bool hasDup = CheckNewNameDup();
            bool isInvalid = CheckNewNameInvalid();
            CanOKEnabled = !hasDup && !isInvalid;
        }

        /// <summary>
        /// Buckets rows by POU name, or by "Global" for global rows, and stops at the first NewName
        /// that repeats within a bucket. For example, two rows in POU "Main" that both propose
        /// "Var_1x" make the second one a hit, and the method returns true.
        /// </summary>
        private bool CheckNewNameDup()
        {
            Dictionary<string, List<string>> dupnewNameDic = new Dictionary<string, List<string>>();
            bool existDup = false;
            foreach (var var in totalVariableCollection)
            {
                if (var.POU == null && !dupnewNameDic.ContainsKey("Global"))
                {
                    dupnewNameDic.Add("Global", new List<string>());
                }
                else if (var.POU != null && !dupnewNameDic.ContainsKey(var.POU.Name))
                {
                    dupnewNameDic.Add(var.POU.Name, new List<string>());
                }

                if (var.POU == null)
                {
                    if (!dupnewNameDic["Global"].Contains(var.NewName))
                    {
                        dupnewNameDic["Global"].Add(var.NewName);
                    }
                    else
                    {
                        existDup = true;
                        break;
                    }
                }
                else
                {
                    if (dupnewNameDic.ContainsKey(var.POU.Name))
                    {
                        if (!dupnewNameDic[var.POU.Name].Contains(var.NewName))
                        {
                            dupnewNameDic[var.POU.Name].Add(var.NewName);
                        }
                        else
                        {
                            existDup = true;
                            break;
                        }
                    }
                }
            }
            return existDup;
        }

        /// <summary>
        /// Returns true as soon as any row fails a check. Global rows are compared here only
        /// against existing global names, while clashes between rows are caught by CheckNewNameDup.
        /// </summary>
        private bool CheckNewNameInvalid()
        {
            foreach (RenameVariable var in totalVariableCollection)
            {
                string newName = var.NewName;
                if (!string.IsNullOrEmpty(newName))
                {
                    //檢查命名規則
                    if (!string.IsNullOrEmpty(ValidationNameHelper.GetNameError(newName, 42)))
                    {
                        return true;
                    }
                    //檢查是否有與關鍵字重複
                    if (keyWordManager.IsValidObjectName(newName.ToUpper()) == false)
                    {
                        return true;
                    }

                    if (var.POU != null)
                    {
                        // A local name is rejected if it clashes with a variable already in its
                        // POU, or with the proposed name of another row in that POU.
                        if (var.POU?.CheckVarNameDuplicated(newName) == true)
                        {
                            return true;
                        }
                        else if (CheckRenameDuplicated(newName, var))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (var.POU != null || globalVarManager.CheckNameDuplicated(newName))
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    // An empty or null proposed name blocks the OK button.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// dic內key;若是key為Global,則內容屬於Global variable,否則為Local variable("key"為其所屬的POU Name)
        /// </summary>
        public Dictionary<string, List<RenameVariable>> GenerateRenameResultDic()
        {
            // Within each list, rows keep their order from the collection.
            var RenameResultDic = new Dictionary<string, List<RenameVariable>>();
            try
            {
                foreach (RenameVariable renameVar in totalVariableCollection)
                {
                    if (renameVar.POU == null && !RenameResultDic.ContainsKey("Global"))
                    {
                        RenameResultDic.Add("Global", new List<RenameVariable>());
                    }
                    else if (renameVar.POU != null && !RenameResultDic.ContainsKey(renameVar.POU.Name))
                    {
                        RenameResultDic.Add(renameVar.POU.Name, new List<RenameVariable>());
                    }

                    if (renameVar.POU == null)
                    {
                        RenameResultDic["Global"].Add(renameVar);
                    }
                    else
                    {
                        if (RenameResultDic.ContainsKey(renameVar.POU.Name))
                        {
                            RenameResultDic[renameVar.POU.Name].Add(renameVar);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // If an exception occurs, an error box is shown, and the dictionary is still
                // returned holding only the rows grouped before the failure.
                string text = UIFrameworkManager.LanguageManager.GetString("BOP_MSG_PROJECT_FILE_FORMAT_IS_WRONG") + ": "
                    + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED") + " "
                    + UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_VARIABLE_RENAME");

                string title = UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                MessageBoxService.Show(text, title, MessageBoxImage.Error);
            }

            return RenameResultDic;
        }
    }
}
