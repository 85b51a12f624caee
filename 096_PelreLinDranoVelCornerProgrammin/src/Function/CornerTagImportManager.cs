/*
 * Imports variable declarations from a CSV file with a header row into either a global variable
 * worksheet or a POU's variable sheet. ReadTagCsvFile turns each row into a Variable, using
 * defaults for any column the header lacks. Each public import method then runs three steps in
 * order. First it validates names and, if any fail, shows a rename dialog whose result fills
 * invalidVarDic. Next it applies those renames to the imported list. Last it adds each variable,
 * resolving name clashes through a second dialog or through a choice the user asked to reuse. The
 * instance fields carry dialog results and that reuse choice between these steps, which is why
 * each import resets them first.
 */
using PelreLin.DranoVel.CornerProgramming.Converter;
using PelreLin.DranoVel.CornerProgramming.View;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Checker.Option;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using LumenWorks.Framework.IO.Csv;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PelreLin.DranoVel.CornerProgramming.Function
{
    /// <summary>
    /// Implements ICsvImportManager for corner tag CSV files. An instance is stateful and holds one
    /// project, so it is meant for one import at a time.
    /// </summary>
    public class CornerTagImportManager : ICsvImportManager
    {
        /// <summary>
        /// Header names looked up with GetFieldIndex. A header that is missing gives -1, and every
        /// Get helper below treats -1 as a missing column.
        /// </summary>
        readonly string VarClass = "Class";
        readonly string Identifiers = "Identifiers";
        readonly string Address = "Address";
        readonly string Type = "Type";
        readonly string InitialValue = "Initial Value";
        readonly string Comment = "Comment";
        readonly string SubComment = "SubComment";

        /// <summary>
        /// Taken from the project's factory in the constructor and used to turn the Type column
        /// text into a BaseType.
        /// </summary>
        VarTypeParser varTypeParser;
        ProgrammingProject project;
        /// <summary>
        /// Global variables whose names failed validation. The rename view model receives this
        /// list, and it is cleared at the start of each import.
        /// </summary>
        List<Variable> invalidGlobalVarList = new List<Variable>();
        /// <summary>
        /// Invalid names found in one POU import. The same list instance is wrapped in an
        /// InvalidVarPOU entry, so it must not be cleared until the rename dialog has closed.
        /// </summary>
        List<Variable> tempInvalidVarPOUList = new List<Variable>();
        List<InvalidVarPOU> invalidVarPOUList = new List<InvalidVarPOU>();
        KeyWordManager keyWordManager = new KeyWordManager();
        /// <summary>
        /// Rename results keyed by "Global" or by a POU name. It stays null until a rename dialog
        /// closes, and each import resets it to null.
        /// </summary>
        Dictionary<string, List<RenameVariable>> invalidVarDic;
        /// <summary>
        /// True while a duplicate-name dialog is open. It is false only after Confirm, Cancel or
        /// Skip, so a window closed any other way is treated as a cancel, and each Closed handler
        /// sets it back to true for the next dialog.
        /// </summary>
        bool isVariableWindowCancel = true;

        /// <summary>
        /// When true, later duplicates in the same import are resolved silently with radioEnum
        /// instead of opening a new dialog. It is reset to false at the start of each import.
        /// </summary>
        bool applyToFollowingVariableName;

        bool canSupportVarSubCmt;

        /// <summary>
        /// The conflict resolution the user chose in a dialog. Replace renames the imported
        /// variable with a numeric suffix, and None replaces the existing variable. It is read only
        /// while applyToFollowingVariableName is true.
        /// </summary>
        WarningDuplicatedNameEnum radioEnum;

        IVariableOption variableOption;

        /// <summary>
        /// Stores the project and options. canSupportVarSubCmt becomes false when no option object
        /// is given.
        /// </summary>
        public CornerTagImportManager(ProgrammingProject project, IVariableOption variableOption)
        {
            this.project = project;
            this.variableOption = variableOption;
            this.canSupportVarSubCmt = this.variableOption?.CanSupportVarSubCmt ?? false;
            varTypeParser = project.ProgrammingFactory.VarTypeParser;
        }

        /// <summary>
        /// Maps the Class column to a scope. VAR_RETAIN, unknown text and a missing column all give
        /// VAR; retain itself is added separately by GetVarQualifiers.
        /// </summary>
        VarScope GetVarClass(CachedCsvReader csv, int classIndex)
        {
            if (classIndex != -1)
            {
                switch (csv[classIndex])
                {
                    case "VAR":
                        return VarScope.VAR;
                    case "VAR_INPUT":
                        return VarScope.VAR_INPUT;
                    case "VAR_OUTPUT":
                        return VarScope.VAR_OUTPUT;
                    case "VAR_IN_OUT":
                        return VarScope.VAR_IN_OUT;
                    case "VAR_RETAIN":
                        return VarScope.VAR;
                    default:
                        return VarScope.VAR;
                }
            }
            return VarScope.VAR;
        }

        /// <summary>
        /// With no Type column every variable defaults to INT. Otherwise the raw text is passed to
        /// the project's type parser.
        /// </summary>
        BaseType GetVarType(CachedCsvReader csv, int typeIndex)
        {
            if (typeIndex != -1)
            {
                string typeString = csv[typeIndex];
                return varTypeParser.GetVarType(typeString);
            }
            return new ElementaryType(ElementaryDataType.INT);
        }

        /// <summary>
        /// Returns the Comment cell, or an empty string when the column is absent.
        /// </summary>
        string GetComment(CachedCsvReader csv, int commentIndex)
        {
            if (commentIndex != -1)
            {
                return csv[commentIndex];
            }
            return string.Empty;
        }


        /// <summary>
        /// Returns the SubComment cell, or an empty string when the column is absent.
        /// </summary>
        string GetSubComment(CachedCsvReader csv, int subCommentIndex)
        {
            if (subCommentIndex != -1)
            {
                return csv[subCommentIndex];
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the Address cell, or an empty string when the column is absent.
        /// </summary>
        string GetAddress(CachedCsvReader csv, int addressIndex)
        {
            if (addressIndex != -1)
            {
                return csv[addressIndex];
            }
            return string.Empty;
        }

        /// <summary>
        /// Gives RETAIN only for the exact text VAR_RETAIN, which GetVarClass maps to VAR scope.
        /// Any other class gives no qualifiers.
        /// </summary>
        IEnumerable<VarQualifier> GetVarQualifiers(CachedCsvReader csv, int classIndex)
        {
            List<VarQualifier> qualifiers = new List<VarQualifier>();
            if (classIndex != -1 && csv[classIndex] == "VAR_RETAIN")
            {
                qualifiers.Add(VarQualifier.RETAIN);
            }
            return qualifiers;
        }

        /// <summary>
        /// Empty or "N/A" is not parsed but wrapped unchanged in a SimpleValue, so "N/A" stays as
        /// text. Any other text goes to InitialValueParser.
        /// </summary>
        BaseInitialValue GetInitialValue(CachedCsvReader csv, int initialValueIndex)
        {
            string initialValue = initialValueIndex != -1 ? csv[initialValueIndex] : string.Empty;
            if (!string.IsNullOrEmpty(initialValue) && initialValue != "N/A")
            {
                return InitialValueParser.SetInitialValue(initialValue);
            }
            return new SimpleValue() { Value = initialValue };
        }

        /// <summary>
        /// Rebuilds the current row by joining its parsed fields with the reader's delimiter. For
        /// the fields A, B and C with a comma delimiter the result is "A,B,C"; quoting from the
        /// file is not restored.
        /// </summary>
        string GetCurrentRecord(CachedCsvReader csv)
        {
            string[] currentRecord = new string[csv.FieldCount];
            csv.CopyCurrentRecordTo(currentRecord, 0);
            return string.Join(csv.Delimiter.ToString(), currentRecord);
        }

        /// <summary>
        /// Reads every data row into a Variable without touching the project. Any exception during
        /// reading shows an error message box and returns an empty sequence, so callers never see a
        /// partial list.
        /// </summary>
        public IEnumerable<Variable> ReadTagCsvFile(string filePath)
        {
            var list = new List<Variable>();
            try
            {
                // FileShare.ReadWrite lets the file be read while another program still has it
                // open for writing.
                using (System.IO.FileStream fileStream = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                {
                    using (var streamReader = new System.IO.StreamReader(fileStream, System.Text.Encoding.Default))
                    {
                        // The true argument makes the first row the header, which is what lets
                        // GetFieldIndex find columns by name.
                        using (CachedCsvReader csv = new CachedCsvReader(streamReader, true))
                        {
                            int classIndex = csv.GetFieldIndex(VarClass);
                            int identifierIndex = csv.GetFieldIndex(Identifiers);
                            int addressIndex = csv.GetFieldIndex(Address);
                            int typeIndex = csv.GetFieldIndex(Type);
                            int initialValueIndex = csv.GetFieldIndex(InitialValue);
                            int commentIndex = csv.GetFieldIndex(Comment);
                            int subCommentIndex = csv.GetFieldIndex(SubComment);

                            // Without an Identifiers column no row can be named, so an empty list
                            // is returned before any row is read.
                            if (identifierIndex == -1)
                            {
                                return list;
                            }

                            while (csv.ReadNextRecord())
                            {
                                string identifier = csv[identifierIndex];
                                // Rows with a blank identifier are skipped silently and do not
                                // count as errors.
                                if (string.IsNullOrEmpty(identifier))
                                {
                                    continue;
                                }

                                BaseType varType = GetVarType(csv, typeIndex);
                                VarScope varScope = GetVarClass(csv, classIndex);
                                Variable variable = new Variable(identifier, varType, varScope);

                                foreach (var varQualifier in GetVarQualifiers(csv, classIndex))
                                {
                                    variable.VariableQualifiers.Add(varQualifier);
                                }

                                // Derived types get no address or initial value from the file;
                                // only the comment and raw record are kept for them.
                                if (!(variable.DataType is DerivedType))
                                {
                                    variable.Address = GetAddress(csv, addressIndex);
                                    variable.InitialValue = GetInitialValue(csv, initialValueIndex);
                                }
                                variable.Comment = GetComment(csv, commentIndex);
                                // The raw row is stored on the variable next to its parsed fields.
                                variable.Record = GetCurrentRecord(csv);
                                list.Add(variable);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("BOP_Err_Caption_File_Imported"), UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Hand, ButtonType.OK);
                return Enumerable.Empty<Variable>();
            }
            return list;
        }

        /// <summary>
        /// Imports into the global worksheet. The fields are reset first because they still hold
        /// results from a previous import. Name validation and renaming must finish before the
        /// duplicate check, since renaming changes the names that the duplicate check compares.
        /// </summary>
        public void ReadCsvFileToGlobalVariableTable(string filePath, GlobalVarWorkSheet global)
        {
            IEnumerable<Variable> list = ReadTagCsvFile(filePath);
            invalidGlobalVarList.Clear();
            invalidVarPOUList.Clear();
            invalidVarDic = null;
            applyToFollowingVariableName = false;
            // May open the modal rename dialog, which sets invalidVarDic when it closes.
            CheckInvalidGlobalVarList(project, list, keyWordManager);
            // The null-conditional is needed because invalidVarDic stays null when every name was
            // valid and no dialog was shown.
            if (invalidVarDic?.Count > 0)
            {
                SetNewNameToVariable(project, list);
            }
            CheckDuplicatedListAndAddToGlobalVarTable(project, list, global);
        }

        /// <summary>
        /// A name is invalid if the name helper returns any error text or the keyword manager
        /// rejects it. The rename dialog opens once, listing all invalid names together.
        /// </summary>
        void CheckInvalidGlobalVarList(ProgrammingProject project, IEnumerable<Variable> list, KeyWordManager keyWordManager)
        {
            foreach (var variable in list)
            {
                var error = ValidationNameHelper.GetNameError(variable.Name, 10000);
                if (!string.IsNullOrEmpty(error))
                {
                    invalidGlobalVarList.Add(variable);
                }
                else if (!keyWordManager.IsValidObjectName(variable.Name))
                {
                    invalidGlobalVarList.Add(variable);
                }
            }

            if (invalidGlobalVarList.Count() > 0)
            {
                CreateRenameVarView(project, keyWordManager);
            }
        }

        /// <summary>
        /// Handles one variable per pass. duplicatedVarList holds at most that one variable and is
        /// cleared at the end of each pass, so every clash is resolved on its own. A name that does
        /// not clash is added to the target worksheet as VAR, with RETAIN removed when that
        /// worksheet is an EIP global worksheet.
        /// </summary>
        void CheckDuplicatedListAndAddToGlobalVarTable(ProgrammingProject project, IEnumerable<Variable> list, VarWorkSheet global)
        {
            List<Variable> duplicatedVarList = new List<Variable>();
            foreach (var variable in list)
            {
                if (project.GlobalVarManager.CheckNameDuplicated(variable.Name))
                {
                    duplicatedVarList.Add(variable);
                }
                if (duplicatedVarList.Count > 0)
                {
                    // A dialog earlier in this import asked for its choice to be reused, so no
                    // dialog is shown for this clash.
                    if (applyToFollowingVariableName)
                    {
                        SetDuplicatedGlobalVariableName(global.Name, duplicatedVarList);
                    }
                    else
                    {
                        OnPopupSetDuplicatedVariableNameView(global.Name, duplicatedVarList);
                    }
                }
                else
                {
                    // If no worksheet has the target name, the variable is dropped without any
                    // message.
                    if (project.GlobalVarManager.TryGetVarWorkSheetByName(global.Name, out var workSheet))
                    {
                        variable.VariableClass = VarScope.VAR;
                        if (workSheet is EipGlobalVarWorkSheet && variable.VariableQualifiers.Contains(VarQualifier.RETAIN))
                        {
                            variable.VariableQualifiers.Remove(VarQualifier.RETAIN);
                        }
                        workSheet.AddVariable(variable);
                    }
                }
                duplicatedVarList.Clear();
            }
        }

        /// <summary>
        /// Resolves clashes with the stored choice. Replace looks for the first free suffix,
        /// starting at 1: for "Motor" with "Motor_1" already present it tries "Motor_1", then
        /// "Motor_2", and adds the variable as "Motor_2". None removes the existing variable from
        /// whichever worksheet holds it and adds the imported one to the target worksheet.
        /// </summary>
        void SetDuplicatedGlobalVariableName(string globalWorkSheetName, List<Variable> duplicatedVarList)
        {
            if (radioEnum == WarningDuplicatedNameEnum.Replace)
            {
                foreach (var variable in duplicatedVarList)
                {
                    var i = 1;
                    string tmpName = GetDefaultNameNumber(variable.Name, i.ToString());
                    while (project.GlobalVarManager.CheckNameDuplicated(tmpName))
                    {
                        i++;
                        tmpName = GetDefaultNameNumber(variable.Name, i.ToString());
                    }
                    variable.VariableClass = VarScope.VAR;
                    variable.Name = variable.Name + "_" + i.ToString();
                    // ElementAt(0) throws if no worksheet has the given name. This is outside the
                    // try block of the read step.
                    var workSheet = project.GlobalVarManager.GlobalVarWorkSheetList.Where(globalWorkSheet => globalWorkSheet.Name.Equals(globalWorkSheetName)).ElementAt<GlobalVarWorkSheet>(0);
                    variable.VariableClass = VarScope.VAR;
                    if (workSheet is EipGlobalVarWorkSheet && variable.VariableQualifiers.Contains(VarQualifier.RETAIN))
                    {
                        variable.VariableQualifiers.Remove(VarQualifier.RETAIN);
                    }
                    workSheet.AddVariable(variable);
                }
            }
            else if (radioEnum == WarningDuplicatedNameEnum.None)
            {
                foreach (var variable in duplicatedVarList)
                {
                    Variable existingVariable = null;
                    // In None mode the imported variable is added only when the existing variable
                    // can be found by name.
                    if (project.GlobalVarManager.TryGetVariableByName(variable.Name, out existingVariable))
                    {
                        // The existing variable is removed from the worksheet named on the
                        // variable itself, which can differ from the import target.
                        project.GlobalVarManager.GlobalVarWorkSheetList.Where(workSheet => workSheet.Name == existingVariable.VarWorkSheetName).ElementAt<GlobalVarWorkSheet>(0).VariableWorkSheet.Remove(existingVariable);
                        var workSheets = project.GlobalVarManager.GlobalVarWorkSheetList.Where(workSheet => workSheet.Name == globalWorkSheetName);
                        variable.VariableClass = VarScope.VAR;
                        if (workSheets.ElementAt<GlobalVarWorkSheet>(0) is EipGlobalVarWorkSheet && variable.VariableQualifiers.Contains(VarQualifier.RETAIN))
                        {
                            variable.VariableQualifiers.Remove(VarQualifier.RETAIN);
                        }
                        workSheets.ElementAt<GlobalVarWorkSheet>(0).AddVariable(variable);
                    }
                }
            }
        }

        /// <summary>
        /// Shows a modal dialog for one global name clash. ShowDialog blocks, so the import loop
        /// waits until the user picks Confirm, Cancel or Skip, or closes the window. Only Confirm
        /// adds the variables. Cancel and Skip close the window and add nothing.
        /// </summary>
        void OnPopupSetDuplicatedVariableNameView(string name, List<Variable> duplicatedVarList)
        {
            var renameView = new WarningDuplicatedNameView();
            var popupWindow = new PopupWindowView();
            popupWindow.Title = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_NAME_CONFLICTS");
            popupWindow.CustomContent = renameView;
            popupWindow.ResizeMode = ResizeMode.NoResize;
            popupWindow.SizeToContent = SizeToContent.WidthAndHeight;
            popupWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            popupWindow.ShowIcon = false;

            var viewModel = new WarningDuplicatedVariableNameViewModel(project.GlobalVarManager, duplicatedVarList);
            // The target text joins the worksheet name with the first clashing name, which is the
            // only one because the caller passes a single variable.
            viewModel.TargetText = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_TARGET") + name + " -  " + duplicatedVarList[0].Name;
            renameView.DataContext = viewModel;
            viewModel.Confirmed += (s, e) =>
            {
                // Confirm adds the variables as the view model left them, after forcing VAR scope
                // and removing RETAIN for EIP worksheets.
                var workSheet = project.GlobalVarManager.GlobalVarWorkSheetList.Where(globalWorkSheet => globalWorkSheet.Name.Equals(name)).ElementAt<GlobalVarWorkSheet>(0);
                foreach (var variable in duplicatedVarList)
                {
                    variable.VariableClass = VarScope.VAR;
                    if (workSheet is EipGlobalVarWorkSheet && variable.VariableQualifiers.Contains(VarQualifier.RETAIN))
                    {
                        variable.VariableQualifiers.Remove(VarQualifier.RETAIN);
                    }
                    workSheet.AddVariable(variable);
                }
                isVariableWindowCancel = false;
                popupWindow.Close();
            };
            // Records the chosen mode and the reuse flag. With the flag set, later clashes in this
            // import skip the dialog and go to SetDuplicatedGlobalVariableName.
            viewModel.ApplyToFollowingTargets += (RadioEnum, ApplyIsChecked) =>
            {
                radioEnum = RadioEnum;
                applyToFollowingVariableName = ApplyIsChecked;
            };
            viewModel.Cancel += (s, e) =>
            {
                isVariableWindowCancel = false;
                popupWindow.Close();
            };
            viewModel.Skip += (s, e) =>
            {
                isVariableWindowCancel = false;
                popupWindow.Close();
            };
            // Runs on every close. Only a close that did not come from one of the three handlers
            // calls OnCancel. Both branches restore the flag so the next dialog starts from the
            // same default.
            popupWindow.Closed += (s, e) =>
            {
                if (isVariableWindowCancel)
                {
                    viewModel.OnCancel();
                    isVariableWindowCancel = true;
                }
                else
                {
                    isVariableWindowCancel = true;
                }
            };

            popupWindow.ShowDialog();
        }

        /// <summary>
        /// Imports into one POU's variable sheet, in the same order as the global import.
        /// tempInvalidVarPOUList is cleared here as well, because it is wrapped into the invalid
        /// POU list that the rename dialog reads.
        /// </summary>
        public void ReadCsvFileToPouVariableTable(string filePath, POU pou)
        {
            IEnumerable<Variable> list = ReadTagCsvFile(filePath);
            tempInvalidVarPOUList.Clear();
            invalidGlobalVarList.Clear();
            invalidVarPOUList.Clear();
            invalidVarDic = null;
            applyToFollowingVariableName = false;
            // Collects invalid names into one InvalidVarPOU entry for this POU. The rename results
            // come back keyed by the POU's name.
            CheckInvalidPouList(project, list, keyWordManager, pou);
            if (invalidVarDic?.Count > 0)
            {
                SetNewNameToVariable(project, list);
            }

            // Duplicates are checked against the POU only, not against global variables.
            CheckDuplicatedListAndAddToPou(list, pou);

        }

        /// <summary>
        /// Uses the same validation as the global import. The shared rename dialog receives an
        /// empty global list and one POU entry.
        /// </summary>
        void CheckInvalidPouList(ProgrammingProject project, IEnumerable<Variable> list, KeyWordManager keyWordManager, POU pou)
        {
            foreach (var variable in list)
            {
                var error = ValidationNameHelper.GetNameError(variable.Name, 10000);
                if (!string.IsNullOrEmpty(error))
                {
                    tempInvalidVarPOUList.Add(variable);
                }
                else if (!keyWordManager.IsValidObjectName(variable.Name))
                {
                    tempInvalidVarPOUList.Add(variable);
                }
            }
            if (tempInvalidVarPOUList.Count() > 0)
            {
                invalidVarPOUList.Add(new InvalidVarPOU(pou, tempInvalidVarPOUList));
            }

            if (invalidVarPOUList.Count() > 0)
            {
                CreateRenameVarView(project, keyWordManager);

            }
        }

        /// <summary>
        /// Works like the global version but checks names within the POU. It adjusts each variable
        /// by POU kind: PROGRAM forces VAR scope, FUNCTION_BLOCK clears the address, and any other
        /// kind keeps the class and address from the file.
        /// </summary>
        void CheckDuplicatedListAndAddToPou(IEnumerable<Variable> list, POU pou)
        {
            List<Variable> duplicatedVarList = new List<Variable>();
            foreach (var variable in list)
            {
                if (pou.CheckVarNameDuplicated(variable.Name))
                {
                    duplicatedVarList.Add(variable);
                }
                if (duplicatedVarList.Count > 0)
                {
                    if (applyToFollowingVariableName)
                    {
                        SetDuplicatedLocalVariableName(pou, duplicatedVarList);
                    }
                    else
                    {
                        OnPopupSetDuplicatedLocalVariableNameView(pou, duplicatedVarList);
                    }
                }
                else
                {
                    if (pou.PouType == PouType.PROGRAM)
                    {
                        variable.VariableClass = VarScope.VAR;
                    }
                    else if (pou.PouType == PouType.FUNCTION_BLOCK)
                    {
                        variable.Address = string.Empty;
                    }
                    pou.GetVarWorkSheet().AddVariable(variable);
                }
                duplicatedVarList.Clear();
            }
        }

        /// <summary>
        /// Uses the same suffix search as the global version, but checks against the POU's names.
        /// Unlike the global None branch, it adds the imported variable even when no existing
        /// variable is found to remove.
        /// </summary>
        void SetDuplicatedLocalVariableName(POU pou, List<Variable> duplicatedVarList)
        {
            if (radioEnum == WarningDuplicatedNameEnum.Replace)
            {
                foreach (var variable in duplicatedVarList)
                {
                    var i = 1;
                    string tmpName = GetDefaultNameNumber(variable.Name, i.ToString());
                    while (pou.CheckVarNameDuplicated(tmpName))
                    {
                        i++;
                        tmpName = GetDefaultNameNumber(variable.Name, i.ToString());
                    }
                    // The name is built again here in the same way as tmpName, so the result
                    // matches the last free candidate that was tested.
                    variable.Name = variable.Name + "_" + i.ToString();

                    if (pou.PouType == PouType.PROGRAM)
                    {
                        variable.VariableClass = VarScope.VAR;
                    }
                    else if (pou.PouType == PouType.FUNCTION_BLOCK)
                    {
                        variable.Address = string.Empty;
                    }
                    pou.GetVarWorkSheet().AddVariable(variable);
                }
            }
            else if (radioEnum == WarningDuplicatedNameEnum.None)
            {
                foreach (var variable in duplicatedVarList)
                {
                    Variable existingVariable = null;
                    // The existing variable is removed from the same POU sheet that the imported
                    // variable is then added to.
                    if (pou.TryGetVariableByName(variable.Name, out existingVariable))
                    {
                        pou.GetVarWorkSheet().RemoveVariable(existingVariable);
                    }

                    if (pou.PouType == PouType.PROGRAM)
                    {
                        variable.VariableClass = VarScope.VAR;
                    }
                    else if (pou.PouType == PouType.FUNCTION_BLOCK)
                    {
                        variable.Address = string.Empty;
                    }
                    pou.GetVarWorkSheet().AddVariable(variable);
                }
            }
        }

        /// <summary>
        /// The POU counterpart of OnPopupSetDuplicatedVariableNameView. It uses the same flag
        /// handling and the same reuse choice, but its view model works on the POU, and confirmed
        /// variables are adjusted by POU kind before they are added.
        /// </summary>
        void OnPopupSetDuplicatedLocalVariableNameView(POU pou, List<Variable> duplicatedVarList)
        {
            var renameView = new WarningDuplicatedNameView();
            var popupWindow = new PopupWindowView();
            popupWindow.Title = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_NAME_CONFLICTS");
            popupWindow.CustomContent = renameView;
            popupWindow.ResizeMode = ResizeMode.NoResize;
            popupWindow.SizeToContent = SizeToContent.WidthAndHeight;
            popupWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            popupWindow.ShowIcon = false;

            // The view model receives the POU so it can check new names against that POU's
            // variables.
            var viewModel = new WarningDuplicatedLocalVariableNameViewModel(pou, duplicatedVarList);
            viewModel.TargetText = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_TARGET") + pou.Name + " -  " + duplicatedVarList[0].Name;
            renameView.DataContext = viewModel;
            
            viewModel.Confirmed += (s, e) =>
            {
                foreach (var variable in duplicatedVarList)
                {
                    if (pou.PouType == PouType.PROGRAM)
                    {
                        variable.VariableClass = VarScope.VAR;
                    }
                    else if (pou.PouType == PouType.FUNCTION_BLOCK)
                    {
                        variable.Address = string.Empty;
                    }
                    pou.GetVarWorkSheet().AddVariable(variable);
                }
                isVariableWindowCancel = false;
                popupWindow.Close();
            };
            viewModel.ApplyToFollowingTargets += (RadioEnum, ApplyIsChecked) =>
            {
                radioEnum = RadioEnum;
                applyToFollowingVariableName = ApplyIsChecked;
            };
            viewModel.Cancel += (s, e) =>
            {
                isVariableWindowCancel = false;
                popupWindow.Close();
            };
            viewModel.Skip += (s, e) =>
            {
                isVariableWindowCancel = false;
                popupWindow.Close();
            };
            // As in the global dialog, a close that did not come from Confirm, Cancel or Skip
            // calls OnCancel, and the flag is reset for the next clash.
            popupWindow.Closed += (s, e) =>
            {
                if (isVariableWindowCancel)
                {
                    viewModel.OnCancel();
                    isVariableWindowCancel = true;
                }
                else
                {
                    isVariableWindowCancel = true;
                }
            };

            popupWindow.ShowDialog();
        }

        /// <summary>
        /// Shows the modal rename dialog for every invalid name collected in the two invalid lists.
        /// It stays topmost while open so it appears above other windows during an import.
        /// </summary>
        void CreateRenameVarView(ProgrammingProject programmingProject, KeyWordManager keyWordManager)
        {
            var varRenameView = new VarRenameView(programmingProject.GlobalVarManager, keyWordManager);
            var popupWindow = new PopupWindowView();
            popupWindow.Title = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_RENAMING");
            popupWindow.CustomContent = varRenameView;
            popupWindow.ShowIcon = false;
            popupWindow.Topmost = true;
            popupWindow.ResizeMode = ResizeMode.NoResize;
            popupWindow.SizeToContent = SizeToContent.WidthAndHeight;
            popupWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            var viewModel = new VarRenameViewModel(invalidGlobalVarList, invalidVarPOUList, programmingProject.GlobalVarManager, keyWordManager);
            varRenameView.DataContext = viewModel;
            viewModel.Confirm += () =>
            {
                popupWindow.Close();
            };
            popupWindow.Closed += (o, e) =>
            {
                // The result is read on Closed rather than on Confirm, so invalidVarDic is filled
                // however the window is closed.
                invalidVarDic = viewModel.GenerateRenameResultDic();
            };
            popupWindow.ShowDialog();
            // Runs only after ShowDialog returns, which is when the dialog has closed.
            popupWindow.Topmost = false;
        }

        /// <summary>
        /// Sends each group of renames to a helper. The key "Global" means the imported global
        /// list. Any other key is treated as a POU name, and a group whose POU is not found is
        /// ignored.
        /// </summary>
        void SetNewNameToVariable(ProgrammingProject programmingProject, IEnumerable<Variable> list)
        {
            foreach (var renamedVarDic in invalidVarDic)
            {
                if (renamedVarDic.Key == "Global")
                {
                    SetNewNameToGlobalVar(programmingProject.GlobalVarManager, renamedVarDic.Value, list);
                }
                else
                {
                    if (programmingProject.PouManager.TryGetPouByName(renamedVarDic.Key, out var pou))
                    {
                        SetNewNameToLocalVar(pou, renamedVarDic.Value, list);
                    }
                }
            }
        }

        /// <summary>
        /// Renames the variables in the imported list only, not in the project, before they are
        /// added. The original name is appended to the comment in parentheses: a comment "Speed" on
        /// "1Axis" renamed to "Axis1" becomes "Speed(1Axis)".
        /// </summary>
        void SetNewNameToGlobalVar(GlobalVarManager globalVarManager, List<RenameVariable> renameGlobalVarList, IEnumerable<Variable> list)
        {
            foreach (var renamedGlobalVar in renameGlobalVarList)
            {
                // Matching is by exact, case-sensitive name, and only the first variable with that
                // name is renamed.
                var result = list.FirstOrDefault(@var => @var.Name.Equals(renamedGlobalVar.VariableName));
                result.Comment = result.Comment + "(" + result.Name + ")";
                result.Name = renamedGlobalVar.NewName;
            }
        }

        /// <summary>
        /// Renames in the imported list the same way as the global version, appending the old name
        /// in parentheses to the comment.
        /// </summary>
        void SetNewNameToLocalVar(POU pou, List<RenameVariable> renameLocalVarList, IEnumerable<Variable> list)
        {
            foreach (var renamedLocalVar in renameLocalVarList)
            {
                var result = list.FirstOrDefault(@var => @var.Name.Equals(renamedLocalVar.VariableName));
                result.Comment = result.Comment + "(" + result.Name + ")";
                result.Name = renamedLocalVar.NewName;
            }
        }

        /// <summary>
        /// Joins the name and number with an underscore, for example "Motor" and "2" give
        /// "Motor_2". It is used to build candidates in the suffix searches.
        /// </summary>
        private string GetDefaultNameNumber(string name, string countNumber)
        {
            return name + "_" + countNumber;
        }
    }
}
