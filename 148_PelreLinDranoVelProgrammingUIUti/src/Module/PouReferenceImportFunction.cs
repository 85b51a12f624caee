/*
 * Imports the POUs, data types and global variables that a source POU refers to into a project,
 * and settles name clashes along the way. LoadReferenceFB asks the file reader for the related
 * items and for a map of sheet names to variables. It pastes each POU or adds each data type, then
 * merges the variables sheet by sheet. When a name is already taken, a modal conflict dialog is
 * shown, or a choice recorded earlier is reused. These choices live in static fields, one pair for
 * POUs and data types and one pair for variables, so they carry over to later clashes and later
 * imports. Rename appends "_N" with the first free number, replace removes the existing item
 * first, and variables bound for the EIP and OPC UA tag sheets lose NON_RETAIN before they are
 * added.
 */
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Resource;
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using DevExpress.Xpf.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Programming.UI.Utility.Module
{
    /// <summary>
    /// All members are static, so the conflict choices below are shared by every import in the
    /// process; they change only when a dialog's view model reports a choice.
    /// </summary>
    public class PouReferenceImportFunction
    {
        /// <summary>
        /// Choice applied to POU and data type clashes when applyToFollowingVarWorkSheetName is
        /// set; it starts as Rename and is overwritten by both the POU and the data type dialogs.
        /// </summary>
        private static WarningDuplicatedNameEnum varWorkSheetRadioEnum = WarningDuplicatedNameEnum.Rename;
        /// <summary>
        /// Choice applied to variable clashes; it keeps the enum's default value until a variable
        /// dialog reports one.
        /// </summary>
        private static WarningDuplicatedNameEnum radioEnum;
        /// <summary>
        /// When true, POU and data type clashes reuse varWorkSheetRadioEnum without a dialog; the
        /// POU and data type dialogs both write it.
        /// </summary>
        private static bool applyToFollowingVarWorkSheetName = false;
        /// <summary>
        /// Same role for variable clashes, paired with radioEnum and written only by the variable
        /// dialog.
        /// </summary>
        private static bool applyToFollowingVariableName = false;
        /// <summary>
        /// Close marker for the POU and data type dialogs: the button handlers clear it before
        /// closing, so a close that leaves it true was made without a button and triggers OnCancel;
        /// each Closed handler sets it back to true.
        /// </summary>
        private static bool isVarWorkSheetWindowCancel = false;
        /// <summary>
        /// Close marker for the variable dialog, with the same clear-on-button, restore-on-close
        /// cycle.
        /// </summary>
        private static bool isVariableWindowCancel = true;

        /// <summary>
        /// Items are handled in the order the reader returns them, and each dialog is modal, so a
        /// choice made with apply-to-following ticked already governs the remaining items of this
        /// same loop.
        /// </summary>
        public static void LoadReferenceFB(ProgrammingProject programmingProject, ProgrammingProjectFileReader projectReader, POU source, string sourcePouName = "") {
            List<ILibraryItem> libraryItems = new List<ILibraryItem>();
            Dictionary<string, List<Variable>> dictionaryVariables = new Dictionary<string, List<Variable>>();
            // The reader fills both collections; on a false result nothing at all is imported,
            // variables included.
            bool result = projectReader.LoadRelateFB(libraryItems, dictionaryVariables, programmingProject, source, sourcePouName, true);
            if (!result)
                return;

            foreach (var item in libraryItems) {
                // Each item is expected to be a LibraryItem; its Content picks the path, and
                // content that is neither a POU nor a DataType is ignored.
                var pouContainer = item as LibraryItem;
                if (pouContainer.Content is POU) {
                    var modifyPOU = (pouContainer.Content as POU);
                    // A POU whose name is free is pasted directly; a clash goes to the stored
                    // choice or to the dialog.
                    if (programmingProject.PouManager.IsPouExist(modifyPOU.Name)) {
                        if (applyToFollowingVarWorkSheetName == true) {
                            SetDuplicatedPouVariableName(programmingProject, projectReader, modifyPOU);
                        }
                        else {
                            OnPopupSetDuplicatedPouVariableNameView(programmingProject, modifyPOU);
                        }
                    }
                    else
                        projectReader.PouPasteOperation(programmingProject, modifyPOU, true);
                }
                else if (pouContainer.Content is DataType) {
                    // The data type is deep-copied before the clash check, so a rename on this
                    // path changes the copy and not the item the reader returned.
                    var dut = (pouContainer.Content as DataType).DeepCopy();
                    AddDutToProjectTree(programmingProject, dut);
                }
            }

            // Variables are handled last, sheet by sheet, under their own stored choice,
            // independent of the POU and data type choice.
            CopyVariabletoWorkSheet(programmingProject, dictionaryVariables);
        }

        /// <summary>
        /// Adds one data type with the same clash handling as the import loop: a free name is
        /// deep-copied and added as is, while a clash goes to the stored choice when
        /// apply-to-following is set, and to the modal dialog otherwise.
        /// </summary>
        public static void AddDutToProjectTree(ProgrammingProject programmingProject, DataType dut) {
            if (programmingProject.DutManager.IsDutExist(dut.Name)) {
                if (applyToFollowingVarWorkSheetName == true) {
                    SetDuplicatedDutVariableName(programmingProject, dut);
                }
                else
                    OnPopupSetDuplicatedDutVariableNameView(programmingProject, dut);
            }
            else {
                // The deep copy is what gets stored, so the caller's object itself does not enter
                // the project.
                var newDut = dut.DeepCopy();
                programmingProject.DutManager.AddDataType(newDut);
            }
        }

        /// <summary>
        /// Variable counterpart of the clash dispatch in LoadReferenceFB: the stored radioEnum is
        /// applied silently when apply-to-following is set for variables, and the dialog is shown
        /// otherwise.
        /// </summary>
        private static void OnPopupCheckDuplicatedVariableNameView(ProgrammingProject programmingProject, GlobalVarWorkSheet varWorkSheet, List<Variable> duplicatedVarList, bool IsCopyRelate) {
            if (applyToFollowingVariableName == true) {
                SetDuplicatedVariableName(programmingProject, varWorkSheet, duplicatedVarList);
            }
            else {
                OnPopupSetDuplicatedVariableNameView(programmingProject, varWorkSheet, duplicatedVarList, IsCopyRelate);
            }
        }

        /// <summary>
        /// Applies the stored choice to one clashing POU. Rename changes the incoming POU's name
        /// before pasting. Replace pastes only when the existing POU can be fetched by name. Any
        /// other value imports nothing.
        /// </summary>
        private static void SetDuplicatedPouVariableName(ProgrammingProject programmingProject, ProgrammingProjectFileReader projectReader, POU pou) {
            int num;
            if (varWorkSheetRadioEnum == WarningDuplicatedNameEnum.Rename) {
                num = 1;
                // Finds the first free suffix starting at 1. Example: importing Motor while Motor
                // and Motor_1 exist probes Motor_1 (taken), then Motor_2 (free), so num ends at 2.
                while (programmingProject.PouManager.IsPouExist(GetDefaultNameNumber(pou.Name, num.ToString()))) {
                    num++;
                }

                // Builds the same text that GetDefaultNameNumber produced for the probe; both
                // formats must stay identical, or the chosen name may still clash.
                pou.Name = pou.Name + "_" + num.ToString();
                projectReader.PouPasteOperation(programmingProject, pou, true);
            }
            else if (varWorkSheetRadioEnum == WarningDuplicatedNameEnum.Replace) {
                // The existing POU is removed before pasting, so the incoming one takes over its
                // name without a clash.
                if (programmingProject.PouManager.TryGetPouByName(pou.Name, out POU currentPou)) {
                    programmingProject.PouManager.RemovePou(currentPou);
                    projectReader.PouPasteOperation(programmingProject, pou, true);
                }
            }
        }

        /// <summary>
        /// Same flow as the POU version, for data types. After a rename, and also under Replace
        /// where the name is unchanged, DutNameRewriter updates the data type's own code, and a
        /// deep copy is what enters the project.
        /// </summary>
        private static void SetDuplicatedDutVariableName(ProgrammingProject programmingProject, DataType dut) {
            int num;
            if (varWorkSheetRadioEnum == WarningDuplicatedNameEnum.Rename) {
                num = 1;
                // Example: importing Point while Point_1 is free stops at num 1, giving the new
                // name Point_1.
                while (programmingProject.DutManager.IsDutExist(GetDefaultNameNumber(dut.Name, num.ToString()))) {
                    num++;
                }

                dut.Name = dut.Name + "_" + num.ToString();
                //< 更改this中Dut通過Rename的型別Name
                new Checker.Dut.DutNameRewriter().ReplaceDutNameInCode(dut);
                // Only the deep copy is added; the renamed incoming object stays outside the
                // project.
                var newDut = dut.DeepCopy();
                programmingProject.DutManager.AddDataType(newDut);
            }
            else if (varWorkSheetRadioEnum == WarningDuplicatedNameEnum.Replace) {
                // Replace goes ahead only when the existing data type is found by name; otherwise
                // the incoming one is not added.
                if (programmingProject.DutManager.TryGetDut(dut.Name, out DataType currentDut)) {
                    programmingProject.DutManager.RemoveDataType(currentDut);
                    //< 更改this中Dut通過Rename的型別Name
                    new Checker.Dut.DutNameRewriter().ReplaceDutNameInCode(dut);
                    var newDut = dut.DeepCopy();
                    programmingProject.DutManager.AddDataType(newDut);
                }
            }
        }

        /// <summary>
        /// Applies the stored variable choice to incoming variables whose names are already taken
        /// anywhere in the project, then places what is left of the list. Rename and Replace change
        /// the incoming variables or existing sheets; the placement step after the branches decides
        /// which sheet receives them.
        /// </summary>
        private static void SetDuplicatedVariableName(ProgrammingProject programmingProject, GlobalVarWorkSheet varWorkSheet, List<Variable> duplicatedVarList) {
            // The first global sheet is treated as the default sheet; indexing assumes the project
            // has at least one sheet.
            var defWorksheet = programmingProject.GlobalVarManager.GlobalVarWorkSheetList[0];

            if (radioEnum == WarningDuplicatedNameEnum.Rename) {
                foreach (var variable in duplicatedVarList) {
                    int num = 1;
                    // Each variable gets the first suffix that the global manager reports as free.
                    // Example: Speed, with Speed_1 taken, becomes Speed_2.
                    while (programmingProject.GlobalVarManager.CheckNameDuplicated(GetDefaultNameNumber(variable.Name, num.ToString()))) {
                        num++;
                    }

                    variable.Name = variable.Name + "_" + num.ToString();
                }
            }
            else if (radioEnum == WarningDuplicatedNameEnum.Replace) {
                foreach (var variable in duplicatedVarList) {
                    Variable var = null;
                    // The existing variable is deleted from the sheet named by its
                    // VarWorkSheetName, so the incoming one keeps its name; ElementAt(0) requires
                    // that sheet to be in the project list.
                    if (programmingProject.GlobalVarManager.TryGetVariableByName(variable.Name, out var)) {
                        var targetSheet = programmingProject.GlobalVarManager.GlobalVarWorkSheetList.Where(sheet => sheet.Name == var.VarWorkSheetName).ElementAt(0);
                        targetSheet.VariableWorkSheet.Remove(var);
                    }
                }
            }
            else {
                // Any other choice is treated as skip: incoming variables that still clash are
                // removed from the incoming sheet and from the duplicate list.
                foreach (var variable in duplicatedVarList.ToList()) {
                    // Iterates a snapshot made by ToList, because matching entries are removed
                    // from duplicatedVarList inside the loop.
                    if (varWorkSheet.CheckNameDuplicated(variable.Name) == true) {
                        varWorkSheet.RemoveVariable(variable);
                        duplicatedVarList.Remove(variable);
                    }
                }
            }

            // Unless skip was chosen, duplicates bound for these sheets are added one by one to
            // the existing project sheet. Other sheets are copied whole further down.
            if (varWorkSheet.Name.Equals("EIP_Produced_Tag_Table") ||
                varWorkSheet.Name.Equals("EIP_Consumed_Tag_Table") ||
                varWorkSheet.Name.Equals("OPC UA_Tag_Table") ||
                varWorkSheet.Name.Equals(defWorksheet.Name) ||
                varWorkSheet.Name.Equals("C_Tag_Table")) {
                // The incoming sheet's name selects the project sheet that receives the variables;
                // ElementAt(0) requires a project sheet of that name.
                var targetWorksheet = programmingProject.GlobalVarManager.GlobalVarWorkSheetList.Where(workSheet => workSheet.Name.Equals(varWorkSheet.Name)).ElementAt(0);
                foreach (var variable in duplicatedVarList) {
                    // With skip chosen nothing is added here, not even the variables the skip
                    // branch kept.
                    if (radioEnum == WarningDuplicatedNameEnum.None) {
                        break;
                    }
                    if (targetWorksheet.Name.Equals("EIP_Produced_Tag_Table") ||
                        targetWorksheet.Name.Equals("EIP_Consumed_Tag_Table") ||
                        targetWorksheet.Name.Equals("OPC UA_Tag_Table")) {
                        // Only the EIP and OPC UA sheets drop NON_RETAIN; the default and C tag
                        // sheets keep the qualifier.
                        if (variable.VariableQualifiers.Contains(VarQualifier.NON_RETAIN)) {
                            variable.VariableQualifiers.Remove(VarQualifier.NON_RETAIN);
                        }
                    }
                    targetWorksheet.AddVariable(variable);
                }
            }
            else {
                // A sheet already in the project receives the duplicates directly. Otherwise an
                // empty incoming sheet is not added, and the duplicates reach the project only as
                // part of the copied sheet.
                if (programmingProject.GlobalVarManager.IsVarWorkSheetExist(varWorkSheet.Name)) {
                    // The duplicates are added to the incoming sheet object itself; when
                    // CopyVariabletoWorkSheet supplied it, that is the object held in the project
                    // list.
                    foreach (var variable in duplicatedVarList) {
                        varWorkSheet.AddVariable(variable);
                    }
                }
                else if (varWorkSheet.VariableWorkSheet.Count > 0) {
                    // A deep copy of the incoming sheet, variables included, becomes a new project
                    // sheet.
                    var newWorkSheet = varWorkSheet.DeepCopy();
                    programmingProject.GlobalVarManager.AddVarWorkSheet(newWorkSheet);
                }
            }
        }

        /// <summary>
        /// Shows a modal dialog for a batch of clashing variables bound for one sheet. The view
        /// model receives the global manager and the duplicate list. The Confirmed handler then
        /// places the list, while Cancel and Skip close without adding anything here.
        /// </summary>
        private static void OnPopupSetDuplicatedVariableNameView(ProgrammingProject programmingProject, GlobalVarWorkSheet varWorkSheet, List<Variable> duplicatedVarList, bool IsCopyRelate) {
            var defWorksheet = programmingProject.GlobalVarManager.GlobalVarWorkSheetList[0];
            WarningDuplicatedNameView view = new WarningDuplicatedNameView();
            PopupWindowView window = new PopupWindowView();
            window.Title = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_NAME_CONFLICTS");
            window.CustomContent = view;
            // The window is owned by the main window and shown with ShowDialog, so the import loop
            // waits until the user closes it.
            window.Owner = System.Windows.Window.GetWindow(System.Windows.Application.Current.MainWindow);
            window.ResizeMode = System.Windows.ResizeMode.NoResize;
            window.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            window.ShowIcon = false;

            WarningDuplicatedVariableNameViewModel viewModel = new WarningDuplicatedVariableNameViewModel(programmingProject.GlobalVarManager, duplicatedVarList);
            // Header made of the localized target label, the count of clashing variables, the
            // localized duplicate label and the sheet name, such as "<target> -  3 <duplicates> -
            // C_Tag_Table".
            viewModel.TargetText = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_TARGET") + " -  " + duplicatedVarList.Count.ToString() + " " + UIFrameworkManager.LanguageManager.GetString("PRG_DUPLICATED_VARIABLES") + " -  " + varWorkSheet.Name;
            view.DataContext = viewModel;

            // Stores the reported choice and apply flag in the static variable fields; once the
            // flag is set, later variable clashes skip the dialog and go through
            // SetDuplicatedVariableName.
            viewModel.ApplyToFollowingTargets += (RadioEnum, ApplyIsChecked) => {
                (radioEnum, applyToFollowingVariableName) = (RadioEnum, ApplyIsChecked);
            };

            viewModel.Confirmed += (s, e) => {
                // Placement on confirm, checked in order: the default global sheet when this name
                // is it and it exists, then the four special tag sheets by name, then any other
                // sheet.
                if (programmingProject.GlobalVarManager.IsDefGlobalWorkSheetAndExist(varWorkSheet.Name)) {
                    if (programmingProject.GlobalVarManager.TryGetDefaultGlobalWorkSheet(out GlobalVarWorkSheet defaultWorkSheet)) {
                        foreach (var variable in duplicatedVarList) {
                            defaultWorkSheet.AddVariable(variable);
                        }
                    }
                }
                else if (varWorkSheet.Name.Equals("EIP_Produced_Tag_Table") ||
                         varWorkSheet.Name.Equals("EIP_Consumed_Tag_Table") ||
                         varWorkSheet.Name.Equals("OPC UA_Tag_Table") ||
                         varWorkSheet.Name.Equals("C_Tag_Table")) {
                    // ElementAt(0) requires a project sheet of the same name; EIP and OPC UA
                    // targets lose NON_RETAIN, as on the silent path.
                    var targetWorksheet = programmingProject.GlobalVarManager.GlobalVarWorkSheetList.Where(globalWorkSheet =>
                                           globalWorkSheet.Name.Equals(varWorkSheet.Name)).ElementAt(0);
                    foreach (var variable in duplicatedVarList) {
                        if (targetWorksheet.Name.Equals("EIP_Produced_Tag_Table") ||
                            targetWorksheet.Name.Equals("EIP_Consumed_Tag_Table") ||
                            targetWorksheet.Name.Equals("OPC UA_Tag_Table")) {
                            if (variable.VariableQualifiers.Contains(VarQualifier.NON_RETAIN)) {
                                variable.VariableQualifiers.Remove(VarQualifier.NON_RETAIN);
                            }
                        }
                        targetWorksheet.AddVariable(variable);
                    }
                }
                else {
                    // With IsCopyRelate set, an existing sheet gets the duplicates one by one and
                    // a missing sheet is copied whole; without it, the sheet is deep-copied and
                    // added as a new project sheet.
                    if (IsCopyRelate) {
                        if (programmingProject.GlobalVarManager.IsVarWorkSheetExist(varWorkSheet.Name)) {
                            foreach (var variable in duplicatedVarList) {
                                varWorkSheet.AddVariable(variable);
                            }
                        }
                        else {
                            var newVarWorkSheet = varWorkSheet.DeepCopy();
                            programmingProject.GlobalVarManager.AddVarWorkSheet(newVarWorkSheet);
                        }
                    }
                    else {
                        var newVarWorkSheet = varWorkSheet.DeepCopy();
                        programmingProject.GlobalVarManager.AddVarWorkSheet(newVarWorkSheet);
                    }
                }
                // Clears the marker so that the Closed handler treats this as a button close and
                // does not call OnCancel.
                isVariableWindowCancel = false;
                window.Close();
            };
            // Cancel and Skip also clear the marker, so neither leads to OnCancel, and neither
            // adds the duplicates.
            viewModel.Cancel += (s, e) => {
                isVariableWindowCancel = false;
                window.Close();
            };
            viewModel.Skip += (s, e) => {
                isVariableWindowCancel = false;
                window.Close();
            };
            // Runs on every close. A close without a button leaves the marker true and calls
            // OnCancel; either way the marker is left true for the next dialog.
            window.Closed += (s, e) => {
                if (isVariableWindowCancel == true) {
                    viewModel.OnCancel();
                    isVariableWindowCancel = true;
                }
                else {
                    isVariableWindowCancel = true;
                }

            };
            // Blocks until the window closes, so every handler above has run before this method
            // returns.
            window.ShowDialog();
        }

        /// <summary>
        /// Dialog for one clashing POU. The handlers here only record how the window was closed,
        /// and none of them pastes the POU; the view model is built from the POU manager and the
        /// POU.
        /// </summary>
        private static void OnPopupSetDuplicatedPouVariableNameView(ProgrammingProject programmingProject, POU pou) {
            WarningDuplicatedNameView view = new WarningDuplicatedNameView();
            PopupWindowView window = new PopupWindowView();
            // Type label of the POU, placed before ".Name" in the header, e.g. the label followed
            // by ".Motor".
            string typetext = pou.PouTypeString();
            window.Title = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_NAME_CONFLICTS");
            window.CustomContent = view;
            window.Owner = System.Windows.Window.GetWindow(System.Windows.Application.Current.MainWindow);
            window.ResizeMode = System.Windows.ResizeMode.NoResize;
            window.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            window.ShowIcon = false;
            WarningDuplicatedPouNameViewModel viewModel = new WarningDuplicatedPouNameViewModel(programmingProject.PouManager, pou);
            viewModel.TargetText = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_TARGET") + typetext + "." + pou.Name;
            view.DataContext = viewModel;

            // Writes the shared POU and data type choice, so a rename or replace picked here with
            // apply-to-following ticked also applies to later data type clashes.
            viewModel.ApplyToFollowingTargets += (RadioEnum, ApplyIsChecked) => {
                (varWorkSheetRadioEnum, applyToFollowingVarWorkSheetName) = (RadioEnum, ApplyIsChecked);
            };

            viewModel.Confirmed += (s, e) => {
                isVarWorkSheetWindowCancel = false;
                window.Close();
            };
            viewModel.Cancel += (s, e) => {
                isVarWorkSheetWindowCancel = false;
                window.Close();
            };
            viewModel.Skip += (s, e) => {
                isVarWorkSheetWindowCancel = false;
                window.Close();
            };
            // Same close logic as the variable dialog, using the POU and data type marker; after
            // every close the marker is true.
            window.Closed += (s, e) => {
                if (isVarWorkSheetWindowCancel == true) {
                    viewModel.OnCancel();
                    isVarWorkSheetWindowCancel = true;
                }
                else {
                    isVarWorkSheetWindowCancel = true;
                }
            };
            window.ShowDialog();
        }

        /// <summary>
        /// Data type version of the POU dialog; it shares the stored choice, the apply flag and the
        /// close marker with the POU dialog.
        /// </summary>
        private static void OnPopupSetDuplicatedDutVariableNameView(ProgrammingProject programmingProject, DataType dut) {
            WarningDuplicatedNameView view = new WarningDuplicatedNameView();
            PopupWindowView window = new PopupWindowView();
            window.Title = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_NAME_CONFLICTS");
            window.CustomContent = view;
            window.Owner = System.Windows.Window.GetWindow(System.Windows.Application.Current.MainWindow);
            window.ResizeMode = System.Windows.ResizeMode.NoResize;
            window.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            window.ShowIcon = false;
            // The view model gets the DutManager and the incoming data type; the header shows the
            // localized target label and the data type name.
            WarningDuplicatedDutNameViewModel viewModel = new WarningDuplicatedDutNameViewModel(programmingProject.DutManager, dut);
            viewModel.TargetText = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_TARGET") + " -  " + dut.Name;
            view.DataContext = viewModel;

            viewModel.ApplyToFollowingTargets += (RadioEnum, ApplyIsChecked) => {
                (varWorkSheetRadioEnum, applyToFollowingVarWorkSheetName) = (RadioEnum, ApplyIsChecked);
            };

            viewModel.Confirmed += (s, e) => {
                isVarWorkSheetWindowCancel = false;
                window.Close();
            };
            viewModel.Cancel += (s, e) => {
                isVarWorkSheetWindowCancel = false;
                window.Close();
            };
            viewModel.Skip += (s, e) => {
                isVarWorkSheetWindowCancel = false;
                window.Close();
            };
            window.Closed += (s, e) => {
                if (isVarWorkSheetWindowCancel == true) {
                    viewModel.OnCancel();
                    isVarWorkSheetWindowCancel = true;
                }
                else {
                    isVarWorkSheetWindowCancel = true;
                }
            };
            window.ShowDialog();
        }

        /// <summary>
        /// Walks the reader's map of sheet name to incoming variables. A sheet missing from the
        /// project is created empty and appended to the project list before its variables are
        /// checked, so the lookups by name further on find it.
        /// </summary>
        private static void CopyVariabletoWorkSheet(ProgrammingProject programmingProject, Dictionary<string, List<Variable>> DictionaryVariables) {
            foreach (var dic in DictionaryVariables) {
                GlobalVarWorkSheet workSheet;
                if (!programmingProject.GlobalVarManager.IsVarWorkSheetExist(dic.Key)) {
                    GlobalVarWorkSheet globalVarWorkSheet = new GlobalVarWorkSheet();
                    globalVarWorkSheet.Name = dic.Key;
                    // The new sheet's duplicate check is the project-wide one, so a name counts as
                    // taken if any global sheet already has it.
                    globalVarWorkSheet.CheckNameDuplicated = programmingProject.GlobalVarManager.CheckNameDuplicated;
                    // Appended to the list directly, not through AddVarWorkSheet.
                    programmingProject.GlobalVarManager.GlobalVarWorkSheetList.Add(globalVarWorkSheet);
                    workSheet = globalVarWorkSheet;
                }
                else {
                    // FirstOrDefault gives the first sheet with this name, or null if there is
                    // none.
                    workSheet = programmingProject.GlobalVarManager.GlobalVarWorkSheetList.
                        Where(sheet => sheet.Name.Equals(dic.Key)).
                        FirstOrDefault();
                }
                CheckVariableInWorkSheet(programmingProject, workSheet, dic.Value);
            }
        }

        /// <summary>
        /// Splits the incoming variables into those whose names are free in the whole project,
        /// which are added at once, and those already taken, which are collected and resolved
        /// together at the end. Example: with Speed existing and Torque free, Torque is added and
        /// Speed goes to the duplicate list.
        /// </summary>
        private static void CheckVariableInWorkSheet(ProgrammingProject programmingProject, GlobalVarWorkSheet varWorkSheet, List<Variable> variables) {
            var duplicatedVarList = new List<Variable>();
            // Name of the first global sheet, used as the default sheet; the count check avoids
            // indexing an empty list.
            var defWorksheetName = (programmingProject.GlobalVarManager.GlobalVarWorkSheetList.Count > 0 ? programmingProject.GlobalVarManager.GlobalVarWorkSheetList[0].Name : string.Empty);
            //< 因EIP Consumed/EIP Produced 不在使用NonRetain,須從目標WorkSheet那裡將需要對應至EIP的Variable的NonRetain Qualifier剔除
            //  剔除後將Variable加入至WorkSheet，若目標WorkSheet為EIP Consumed/EIP Produced時也只會新增非NonRetain的Variable
            foreach (var variable in variables) {
                // The check covers every global sheet, not just this one.
                if (programmingProject.GlobalVarManager.CheckNameDuplicated(variable.Name)) {
                    duplicatedVarList.Add(variable);
                }
                else {
                    if (varWorkSheet.Name.Equals("EIP_Produced_Tag_Table") ||
                        varWorkSheet.Name.Equals("EIP_Consumed_Tag_Table") ||
                        varWorkSheet.Name.Equals("OPC UA_Tag_Table") ||
                        varWorkSheet.Name.Equals(defWorksheetName) ||
                        varWorkSheet.Name.Equals("C_Tag_Table")) {
                        // Free variables for the special sheets go to the project sheet found by
                        // name; if none is found, the variable is not added.
                        var targetWorksheet = programmingProject.GlobalVarManager.GlobalVarWorkSheetList.Where(workSheet => workSheet.Name.Equals(varWorkSheet.Name)).FirstOrDefault();
                        if (targetWorksheet != null && (targetWorksheet.Name.Equals("EIP_Produced_Tag_Table") ||
                            (targetWorksheet != null && targetWorksheet.Name.Equals("EIP_Consumed_Tag_Table")) ||
                            (targetWorksheet != null && targetWorksheet.Name.Equals("OPC UA_Tag_Table")))) {
                            if (variable.VariableQualifiers.Contains(VarQualifier.NON_RETAIN)) {
                                variable.VariableQualifiers.Remove(VarQualifier.NON_RETAIN);
                            }
                        }
                        if (targetWorksheet != null) {
                            targetWorksheet.AddVariable(variable);
                        }
                    }
                    else {
                        // Other sheets take the variable directly; the null-conditional call adds
                        // nothing when the sheet is null.
                        varWorkSheet?.AddVariable(variable);
                    }
                }
            }

            // All clashes of one sheet are resolved as one batch; true selects the copy-related
            // placement in the dialog's confirm step.
            if (duplicatedVarList.Count > 0) {
                OnPopupCheckDuplicatedVariableNameView(programmingProject, varWorkSheet, duplicatedVarList, true);
            }
        }

        /// <summary>
        /// Candidate name with a numeric suffix: ("Motor", "2") gives "Motor_2".
        /// </summary>
        private static string GetDefaultNameNumber(string name, string countNumber) {
            return name + "_" + countNumber;
        }
    }
}
