/*
 * Validates variables parsed from an imported CSV before they enter a local (POU) or global
 * variable worksheet. For each variable, a fixed chain of checks (class, name, address, type,
 * comment) runs against the raw record text and the parsed fields. The first failing check records
 * one error through the shared check info and sets the instance flag anyErrColumn, and the later
 * checks in the chain skip themselves. Variables that end with the flag clear are appended to the
 * caller's valid list, after their Record text has been dropped. The collected errors then replace
 * the contents of the build error list, which is brought into view.
 */
#region using

using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Checker.Option;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

#endregion using

namespace PelreLin.DranoVel.IspProgramming.Checker.Tag
{
    public class IspImportVariableChecker : ImportVariableChecker
    {
        /// <summary>
        /// Per-variable failure flag shared by all the Check* methods; it is reset at the top of
        /// each loop iteration, so it only ever reflects the variable currently being checked.
        /// </summary>
        private bool anyErrColumn;
        private ILanguageManager language = UIFrameworkManager.LanguageManager;

        /// <summary>
        /// Holds no state of its own; every dependency goes to the base class, and the checks reach
        /// them through members such as VariableOption, AddressManager, KeyWordManager and Columns.
        /// </summary>
        public IspImportVariableChecker(KeyWordManager keyWordManager, AddressManager addressManager, VarTypeChecker varTypeChecker, IVariableOption variableOption, VarInitialValueChecker varInitialValueChecker)
            : base(keyWordManager, addressManager, varTypeChecker, variableOption, varInitialValueChecker)
        {

        }

        /// <summary>
        /// Runs the local checks and then publishes the result even when it is empty, so an import
        /// with no problems still clears errors left from an earlier run.
        /// </summary>
        public override void CheckLocalVarWorkSheet(IEnumerable<PelreLin.DranoVel.Tag.Variable> list, POU pou, ProgrammingProject project, List<PelreLin.DranoVel.Tag.Variable> validLocalVarList)
        {
            List<IErrorListItem> errorList = new List<IErrorListItem>();

            IEnumerable<IErrorListItem> itemList = CheckRegularLocalVarWorkSheet(list, pou, project, validLocalVarList);
            errorList.AddRange(itemList);

            OutputErrorList(errorList);
        }

        /// <summary>
        /// Same flow as the local entry point, but the global checks can add an extra error when
        /// the input list is empty.
        /// </summary>
        public override void CheckGlobalVarWorkSheet(IEnumerable<PelreLin.DranoVel.Tag.Variable> list, GlobalVarWorkSheet varWorkSheet, ProgrammingProject project, List<PelreLin.DranoVel.Tag.Variable> validGlobalVarList)
        {
            List<IErrorListItem> errorList = new List<IErrorListItem>();

            IEnumerable<IErrorListItem> itemList = CheckRegularGlobalVarWorkSheet(list, varWorkSheet, project, validGlobalVarList);
            errorList.AddRange(itemList);

            OutputErrorList(errorList);
        }

        /// <summary>
        /// Support variable sub comment.
        /// </summary>
        public bool CanSupportVarSubCmt
        {
            get
            {
                // Falls back to false when no variable option is set.
                return VariableOption?.CanSupportVarSubCmt ?? false;
            }
        }

        /// <summary>
        /// The enum of CSV import file field.
        /// </summary>
        private enum CsvField
        {
            /// <summary>
            /// Each member name must equal a column header exactly, because GetCsvFieldIndex looks
            /// the name up in Columns with an ordinal, case-sensitive IndexOf; a header "class"
            /// would not match Class.
            /// </summary>
            Class, Identifiers, Address, Type, InitialValue, Comment,
        }

        private IEnumerable<IErrorListItem> CheckRegularLocalVarWorkSheet(IEnumerable<PelreLin.DranoVel.Tag.Variable> list, POU pou, ProgrammingProject project, List<PelreLin.DranoVel.Tag.Variable> validLocalVarList)
        {
            List<IErrorListItem> errorList = new List<IErrorListItem>();

            ObservableCollection<BaseType> baseTypeList;
            // SFC POUs validate against the SFC base type list and all other languages against the
            // general one; both use the program array base type list.
            if (pou.CodeLanguage == Programming.Utility.Language.ProgrammingLanguage.SFC)
            {
                baseTypeList = VariableOption.GetSfcBaseTypeList;
            }
            else
            {
                baseTypeList = VariableOption.GetBaseTypeList;
            }

            // The Variable slot starts as null and is reassigned on each iteration; errorList is
            // handed to info and is the list returned, so it collects what the checks record
            // through info.AddErrorListItem.
            ImportVarCheckInfo info = new ImportVarCheckInfo(null,
                                                             pou.GetVarWorkSheet(),
                                                             baseTypeList,
                                                             VariableOption.GetProgArrayBaseTypeList,
                                                             project,
                                                             errorList,
                                                             Columns);

            for (int i = 0; i < list.Count(); i++)
            {
                // Cleared before the checks, so a rejected variable does not suppress the checks
                // of the next one.
                anyErrColumn = false;

                PelreLin.DranoVel.Tag.Variable variable = list.ElementAt(i);
                info.Variable = variable;

                // The order matters: CheckClass always runs, and each later check returns at once
                // if an earlier one failed, so a variable gets at most one error, for its first
                // bad column. Example: a row with class "VARX" and an illegal name reports only
                // the class.
                CheckClass(info);
                CheckName(info);
                CheckAddress(info);
                CheckType(info);
                CheckComment(info);

                // Called for every variable, passed or failed; it drops the record text and keeps
                // only variables whose checks all passed.
                AddValidVarList(info.Variable, validLocalVarList);
            }

            return errorList;
        }

        private IEnumerable<IErrorListItem> CheckRegularGlobalVarWorkSheet(IEnumerable<PelreLin.DranoVel.Tag.Variable> list, GlobalVarWorkSheet varWorkSheet, ProgrammingProject project, List<PelreLin.DranoVel.Tag.Variable> validGlobalVarList)
        {
            List<IErrorListItem> errorList = new List<IErrorListItem>();

            // Global worksheets have no SFC distinction and pair the general base type list with
            // the global array base type list.
            ImportVarCheckInfo info = new ImportVarCheckInfo(null,
                                                             varWorkSheet,
                                                             VariableOption.GetBaseTypeList,
                                                             VariableOption.GetGlobalArrayBaseTypeList,
                                                             project,
                                                             errorList,
                                                             Columns);

            for (int i = 0; i < list.Count(); i++)
            {
                anyErrColumn = false;

                PelreLin.DranoVel.Tag.Variable variable = list.ElementAt(i);
                info.Variable = variable;

                CheckClass(info);
                CheckName(info);
                CheckAddress(info);
                CheckType(info);
                CheckComment(info);

                AddValidVarList(info.Variable, validGlobalVarList);
            }

            //Add invalid import csv expection error.
            if (list.Count() == 0)
            {
                // An empty input list produces one data-format error tied to the worksheet name,
                // so a file that yielded no rows still reports a problem; the local path has no
                // such case.
                string description = UIFrameworkManager.LanguageManager.GetString("NWC_EIP_PARAM_IMPORT_DATAFORMAT_ERR");
                string program = varWorkSheet.Name;

                ErrorListItem errorListItem = new ErrorListItem()
                {
                    CompilerType = ErrorListType.Build,
                    ItemType = ErrorListItemType.Error,
                    Description = description,
                    Program = program,
                };

                errorList.Add(errorListItem);
            }

            return errorList;
        }

        private void AddValidVarList(PelreLin.DranoVel.Tag.Variable variable, List<PelreLin.DranoVel.Tag.Variable> validVarList)
        {
            // Record is cleared for rejected variables too, so this must run only after every
            // check has read the record fields; afterwards GetRecordField on this variable returns
            // an empty string.
            if (variable.Record != null)
            {
                variable.Record = null;
            }

            if (!anyErrColumn)
            {
                validVarList.Add(variable);
            }
        }

        private void OutputErrorList(List<IErrorListItem> errorList)
        {
            // Clearing first means the shown list holds only this import's results, not a mix with
            // earlier build errors.
            UIFrameworkManager.ErrorListManager.ClearItems();
            UIFrameworkManager.ErrorListManager.AddRange(errorList);
            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Build);
        }

        private void CheckClass(ImportVarCheckInfo info)
        {
            bool isValidClass = false;
            var variable = info.Variable;

            // If the Class header is missing, the index is -1, GetRecordField returns an empty
            // string, no case matches, and the error shows an empty value.
            int index = GetCsvFieldIndex(info.Columns, CsvField.Class);
            var dataClass = GetRecordField(variable.Record, index);
            // The string switch compares exactly, so " VAR" with a space or lower-case "var" is
            // rejected.
            switch (dataClass)
            {
                case "VAR":
                case "VAR_INPUT":
                case "VAR_OUTPUT":
                case "VAR_IN_OUT":
                case "VAR_RETAIN":
                    isValidClass = true;
                    break;
            }

            if (!isValidClass)
            {
                // Every check builds its message the same way: the shared "cannot import" template
                // is filled with the localized column label and the offending value, and the raw
                // record is attached.
                string description = string.Format(language.GetString("PRG_VAR_CAN_NOT_IMPORT"), language.GetString("PRG_VAR_CLASS"), dataClass);
                string program = info.VarWorkSheet.Name;
                string record = variable.Record;
                info.AddErrorListItem(description, program, record);
                anyErrColumn = true;
            }
        }

        private void CheckName(ImportVarCheckInfo info)
        {
            if (anyErrColumn)
                return;
            bool isValidName = true;
            var variable = info.Variable;
            // The name comes from the parsed Variable, while class, address and type are re-read
            // from the raw record text.
            var varName = variable.Name;
            VarNameChecker varNameChecker = new VarNameChecker(info.Project);

            // The rules are tried in turn and the first one that rejects ends the chain: general
            // name-format error, keyword or object-name rule, clash with an enum name, then
            // prohibited symbols.
            if (!string.IsNullOrEmpty(ValidationNameHelper.GetNameError(varName)))
            {
                isValidName = false;
            }
            else if (!KeyWordManager.IsValidObjectName(varName))
            {
                isValidName = false;
            }
            else if (varNameChecker?.IsVarNameEqualEnumName(varName) == true)
            {
                isValidName = false;
            }
            else if (varNameChecker?.IsExistProhibitSymbol(varName) == true)
            {
                isValidName = false;
            }

            if (!isValidName)
            {
                string description = string.Format(this.language.GetString("PRG_VAR_CAN_NOT_IMPORT"), this.language.GetString("PRG_VAR_NAME"), varName);
                string program = info.VarWorkSheet.Name;
                string record = variable.Record;
                info.AddErrorListItem(description, program, record);
                anyErrColumn = true;
            }
        }

        private void CheckAddress(ImportVarCheckInfo info)
        {
            if (anyErrColumn)
                return;
            bool isValidAddress = true;
            var variable = info.Variable;
            int index = GetCsvFieldIndex(info.Columns, CsvField.Address);
            // The address field is normalized before it is validated, and the normalized form is
            // what an error message shows.
            var varAddress = AddressUtility.GetNormalizedAddress(GetRecordField(variable.Record, index));
            // An empty address is accepted, so a variable may be imported without one; only a
            // non-empty address has to pass the tag address check.
            if (!string.IsNullOrEmpty(varAddress) &&
                !AddressManager.IsValidUserKeyinVarAddressInTag(varAddress, false))
            {
                isValidAddress = false;
            }

            if (!isValidAddress)
            {
                string description = string.Format(this.language.GetString("PRG_VAR_CAN_NOT_IMPORT"), this.language.GetString("PRG_VAR_ADDRESS"), varAddress);
                string program = info.VarWorkSheet.Name;
                string record = variable.Record;
                info.AddErrorListItem(description, program, record);
                anyErrColumn = true;
            }
        }
        private void CheckType(ImportVarCheckInfo info)
        {
            if (anyErrColumn)
                return;
            bool isValidType = true;

            var variable = info.Variable;
            int index = GetCsvFieldIndex(info.Columns, CsvField.Type);
            // The type is checked as the raw record text rather than as the parsed DataType, and
            // only for the naming-form rules below.
            var varType = GetRecordField(variable.Record, index);

            if (ValidationNameHelper.FirstCharIsNumeric(varType))
            {
                isValidType = false;
            }
            else if (ValidationNameHelper.IsUnderlineAtButton(varType))
            {
                isValidType = false;
            }
            else if (ValidationNameHelper.IsUnderlineContinuous(varType))
            {
                isValidType = false;
            }


            if (!isValidType)
            {
                string description = string.Format(this.language.GetString("PRG_VAR_CAN_NOT_IMPORT"), this.language.GetString("PRG_VAR_TYPE"), varType);
                string program = info.VarWorkSheet.Name;
                string record = variable.Record;

                info.AddErrorListItem(description, program, record);
                anyErrColumn = true;
            }
        }

        private void CheckComment(ImportVarCheckInfo info)
        {
            if (anyErrColumn)
                return;
            bool isValidComment = true;
            var variable = info.Variable;
            var varComment = variable.Comment;

            // The limit is inclusive: with a maximum of 100, a 100-character comment passes and a
            // 101-character one fails.
            if (varComment.Length > VariableOption.CommentMaxLength)
            {
                isValidComment = false;
            }

            if (!isValidComment)
            {
                string description = string.Format(this.language.GetString("PRG_VAR_CAN_NOT_IMPORT"), this.language.GetString("PRG_VAR_COMMENT"), varComment);
                string program = info.VarWorkSheet.Name;
                string record = variable.Record;
                info.AddErrorListItem(description, program, record);
                anyErrColumn = true;
            }
        }

        private void CheckSubComment(ImportVarCheckInfo info)
        {
            if (anyErrColumn)
                return;
            bool isValid = true;
            var variable = info.Variable;
            var subComment = variable.SubComment;

            // If data type is not suppor SubCmt, cell data has value will report error.
            bool canDataTypeSupportSubCmt = CanDataTypeSupportSubCmt(info.Project, variable.DataType);
            if (canDataTypeSupportSubCmt)
            {
                if (subComment.Length > VariableOption.CommentMaxLength || subComment.Contains("\r\n") || subComment.Contains("\n"))
                {
                    isValid = false;
                }
            }
            else
            {
                if (subComment != string.Empty)
                {
                    isValid = false;
                }
            }

            if (!isValid)
            {
                string description = string.Format(this.language.GetString("PRG_VAR_CAN_NOT_IMPORT"), this.language.GetString("PRG_BASICDESIGNER_VAR_SUBCMT"), subComment);
                string program = info.VarWorkSheet.Name;
                string record = variable.Record;
                info.AddErrorListItem(description, program, record);
                anyErrColumn = true;
            }
        }

        /// <summary>
        /// Check the dataType is support SubCmt data or not.
        /// </summary>
        /// <param name="project">The project object.</param>
        /// <param name="dataType">The variable data type.</param>
        private bool CanDataTypeSupportSubCmt(ProgrammingProject project, BaseType dataType)
        {
            // Returns true in three cases: a one-dimensional array of an elementary type, a
            // one-dimensional array of a struct or union that the project defines, or such a
            // struct or union on its own. Example: a one-dimensional array of INT gives true; a
            // plain INT or any two-dimensional array gives false.
            bool result = false;

            if (dataType is ArrayType arrayType)
            {
                // 1 dim array.
                if (arrayType.DimensionList.Count == 1)
                {
                    // Base type is elementary type.
                    if (arrayType.BaseType is ElementaryType)
                    {
                        result = true;
                    }
                    // Base type is struct, union
                    else if (arrayType.BaseType is DerivedType derivedType)
                    {
                        // A derived type counts only if the project knows its name as a struct or
                        // a union; any other derived name leaves the result false.
                        if (project.IsStructDefined(derivedType.Name) ||
                            project.IsUnionDefined(derivedType.Name))
                        {
                            result = true;
                        }
                    }
                }
            }
            else
            {
                // Type is struct, union
                if (dataType is DerivedType derivedType)
                {
                    if (project.IsStructDefined(derivedType.Name) ||
                        project.IsUnionDefined(derivedType.Name))
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        private int GetCsvFieldIndex(List<string> columns, CsvField csvField)
        {
            // Example: CsvField.Address gives "Address", and IndexOf returns that header's first
            // position in Columns, or -1 when it is absent.
            string value = Enum.GetName(typeof(CsvField), csvField);
            return columns.IndexOf(value);
        }

        /// <summary>
        /// Fields are split on every comma with no quote handling, so a quoted field that holds a
        /// comma moves the later columns. Example: "VAR,a,,INT" with index 3 gives "INT". An index
        /// of -1, or a null record, gives an empty string.
        /// </summary>
        private string GetRecordField(string record, int index)
        {
            // With a null record the length comparison is against null and so evaluates false,
            // which is how a null record reaches the empty-string return.
            if (index >= 0 && index < record?.Split(',')?.Length)
            {
                return record?.Split(',')[index];
            }

            return string.Empty;
        }
    }
}
