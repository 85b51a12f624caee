using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Checker.Option;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace PelreLin.DranoVel.Programming.Checker.Tag
{
    /// <summary>
    /// This base class holds the shared checkers and the two duplicate-name tables. Derived classes
    /// supply the per-sheet checks for programs, function blocks, functions and global sheets.
    /// </summary>
    public abstract class VariableChecker
    {
        #region private members
        private AddressManager addressManager;

        private VarNameChecker varNameChecker;

        private VarTypeChecker varTypeChecker;

        private IVariableOption variableOption;

        private VarInitialValueChecker varInitialValueChecker;

        private KeyWordManager keyWordManager;

        /// <summary>
        /// Names from global sheets, keyed by name, with the owning sheet name as the value. It is
        /// non-null only while CheckAllGlobalVar is running.
        /// </summary>
        protected Dictionary<string, string> gloVariables;

        /// <summary>
        /// Names from local sheets, keyed by name, with the owning sheet name as the value. While
        /// it is null, local duplicate checks report nothing.
        /// </summary>
        protected Dictionary<string, string> locVariables;
        #endregion

        #region protected members
        /// <summary>
        /// Culture-invariant, case-insensitive comparison for use by derived checkers. The
        /// duplicate tables in this class do not use it.
        /// </summary>
        protected readonly StringComparison ignoreCase = StringComparison.InvariantCultureIgnoreCase;
        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the VariableChecker class
        /// </summary>
        /// <param name="addressManager">The instance of AddressManager</param>
        /// <param name="varNameChecker">The instance of VarNameChecker</param>
        /// <param name="varTypeChecker">The instance of VarTypeChecker</param>
        /// <param name="variableOption">The instance of VariableOption</param>
        /// <param name="varInitialValueChecker">The instance of VarInitialValueChecker</param>
        /// <param name="keyWordManager">The instance of keyWordManager</param>
        protected VariableChecker(
            AddressManager addressManager,
            VarNameChecker varNameChecker,
            VarTypeChecker varTypeChecker,
            IVariableOption variableOption,
            VarInitialValueChecker varInitialValueChecker,
            KeyWordManager keyWordManager)
        {
            this.addressManager = addressManager;

            this.varNameChecker = varNameChecker;

            this.varTypeChecker = varTypeChecker;

            this.variableOption = variableOption;

            this.varInitialValueChecker = varInitialValueChecker;

            this.keyWordManager = keyWordManager;
        }
        #endregion

        #region protected properties
        /// <summary>
        /// Gets the instance of VariableOption
        /// </summary>
        protected IVariableOption VariableOption
        {
            get { return this.variableOption; }
        }

        /// <summary>
        /// Gets the instance of AddressManager
        /// </summary>
        protected AddressManager AddressManager
        {
            get { return this.addressManager; }
        }

        /// <summary>
        /// Gets the instance of VarNameChecker
        /// </summary>
        protected VarNameChecker VarNameChecker
        {
            get { return this.varNameChecker; }
        }

        /// <summary>
        /// Gets the instance of VarTypeChecker
        /// </summary>
        protected VarTypeChecker VarTypeChecker
        {
            get { return this.varTypeChecker; }
        }

        /// <summary>
        /// Get the instance of VarInitialValueChecker
        /// </summary>
        protected VarInitialValueChecker VarInitialValueChecker
        {
            get { return this.varInitialValueChecker; }
        }

        /// <summary>
        /// Gets the keyword list
        /// </summary>
        protected KeyWordManager KeyWordManager
        {
            get { return this.keyWordManager; }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Check all variables in the current project
        /// </summary>
        /// <param name="project">The project value</param>
        /// <returns>A list of error messages</returns>
        public virtual ICollection<ErrorMessage> CheckAllVariable(ProgrammingProject project)
        {
            List<ErrorMessage> errorList = new List<ErrorMessage>();

            // Runs before any sheet is checked, so every sheet check in this call sees the
            // assigned retain range.
            AddressManager.AssignRetainRange();

            // Global sheets are checked before local ones. Their errors come first in the returned
            // list.
            errorList.AddRange(this.CheckAllGlobalVar(project));
            errorList.AddRange(this.CheckAllLocalVar(project));

            return errorList;
        }

        /// <summary>
        /// Check the variable in the object
        /// </summary>
        /// <param name="objectName">The name of the object</param>
        /// <param name="project">The project value</param>
        /// <param name="keyWordManager">The KeyWordManager value</param>
        /// <returns>A list of Error Messages</returns>
        public virtual ICollection<ErrorMessage> CheckVarInObject(string objectName, ProgrammingProject project, KeyWordManager keyWordManager)
        {
            List<ErrorMessage> errorList = new List<ErrorMessage>();

            // A POU name takes precedence over a global sheet that has the same name. An unknown
            // name, or a POU of any other type, gives an empty list.
            if (project.PouManager.TryGetPouByName(objectName, out POU pou))
            {
                if (pou.PouType == PouType.PROGRAM)
                {
                    var errorsList = this.CheckProgVarWorkSheet(pou, project);

                    // A per-object check does not go through CheckAllLocalVar, so the tag must be
                    // set here.
                    this.SetSourceToLocalVar(errorsList);

                    errorList.AddRange(errorsList);
                }
                else if (pou.PouType == PouType.FUNCTION_BLOCK)
                {
                    var errorsList = this.CheckFbVarWorkSheet(pou, project);

                    this.SetSourceToLocalVar(errorsList);

                    errorList.AddRange(errorsList);
                }
                else if (pou.PouType == PouType.FUNCTION)
                {
                    var errorsList = this.CheckFuncVarWorkSheet(pou, project);

                    this.SetSourceToLocalVar(errorsList);

                    errorList.AddRange(errorsList);
                }
            }
            else if (project.GlobalVarManager.TryGetVarWorkSheetByName(objectName, out GlobalVarWorkSheet varWorkSheet))
            {
                var errorsList = this.CheckGlobalVarWorkSheet(varWorkSheet, project);

                this.SetSourceToGlobalVar(errorsList);

                errorList.AddRange(errorsList);
            }

            return errorList;
        }

        /// <summary>
        /// Check all local variables in the current project
        /// </summary>
        /// <param name="project">The project value</param>
        /// <returns>A collection of error messages</returns>
        public virtual ICollection<ErrorMessage> CheckAllLocalVar(ProgrammingProject project)
        {
            List<ErrorMessage> errorList = new List<ErrorMessage>();

            var programs = project.PouManager.GetProgramPouList();

            foreach (var pou in programs)
            {
                // Only active programs are checked. Function blocks and functions below are
                // checked whether active or not.
                if (pou.Active)                   
                {
                    var errorsList = this.CheckProgVarWorkSheet(pou, project);

                    errorList.AddRange(errorsList);
                }                
            }

            var fbs = project.PouManager.GetFbPouList();

            foreach (var pou in fbs)
            {
                var errorsList = this.CheckFbVarWorkSheet(pou, project);

                errorList.AddRange(errorsList);
            }

            var functions = project.PouManager.GetFunctionPouList();

            foreach (var pou in functions)
            {
                var errorsList = this.CheckFuncVarWorkSheet(pou, project);

                errorList.AddRange(errorsList);
            }

            // Tagging happens once, after all three POU kinds are collected.
            SetSourceToLocalVar(errorList);

            return errorList;
        }

        /// <summary>
        /// Check all global variables in the current project
        /// </summary>
        /// <param name="project">The project value</param>
        /// <returns>A list of error messages</returns>
        public virtual ICollection<ErrorMessage> CheckAllGlobalVar(ProgrammingProject project)
        {
            List<ErrorMessage> errorList = new List<ErrorMessage>();
            // A fresh table for each run lets duplicates be found across all global sheets, not
            // just within one. It must exist before the first sheet is checked.
            this.gloVariables = new Dictionary<string, string>();

            foreach (GlobalVarWorkSheet varWorkSheet in project.GlobalVarManager.GlobalVarWorkSheetList)
            {
                var errors = this.CheckGlobalVarWorkSheet(varWorkSheet, project);
                errorList.AddRange(errors);
            }

            // Tags are set after every sheet is checked, so all global errors are tagged as global
            // in one pass.
            this.SetSourceToGlobalVar(errorList);

            // Resetting to null afterwards keeps the names of this run out of later single-object
            // checks. Those checks then skip duplicate detection.
            this.gloVariables?.Clear();
            this.gloVariables = null;
            return errorList;
        }

        /// <summary>
        /// Check if the defined variable type exists
        /// </summary>
        /// <param name="varBaseTypeList">The variable base type list</param>
        /// <param name="type">The type value</param>
        /// <returns>true if exist</returns>
        public static bool IsVarBaseTypeExist(ObservableCollection<BaseType> varBaseTypeList, ElementaryDataType type)
        {
            // Types are compared by their ToString text, not by reference or enum value. An empty
            // list always returns false.
            foreach (var item in varBaseTypeList)
            {
                if (item.ToString() == type.ToString())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the error name description
        /// </summary>
        /// <param name="variableName">The variable name value</param>
        /// <param name="description">The description value</param>
        /// <param name="errorCode">The error code value</param>
        /// <returns>true if name is error</returns>
        protected bool GetNameError(string variableName, out string description, out string errorCode)
        {
            // Passes 42 as the limit for the name check. Any nonempty result is matched by
            // comparing it with the localized violation texts, so it only maps when both come from
            // the same current language.
            string errorDesc = ValidationNameHelper.GetNameError(variableName, 42);
            description = null;
            errorCode = null;

            if (!string.IsNullOrEmpty(errorDesc))
            {
                // Each recognized violation maps to one description and a fixed error code in the
                // 0500.0033 to 0500.0040 range. For example, a blank or space violation yields
                // code 0500.0040.
                if (errorDesc == UIFrameworkManager.LanguageManager.GetString("PRG_VAR_BLANK_OR_SPACE_VIOLATION"))
                {
                    description = UIFrameworkManager.LanguageManager.GetString("PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_8");
                    errorCode = "0500.0040";
                }
                else if (errorDesc == UIFrameworkManager.LanguageManager.GetString("PRG_VAR_NUMERIC_AT_FIRST_CHARACTER_VIOLATION"))
                {
                    description = UIFrameworkManager.LanguageManager.GetString("PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_2");
                    errorCode = "0500.0034";
                }
                else if (errorDesc == UIFrameworkManager.LanguageManager.GetString("PRG_VAR_MAXIMUM_CHARACTERS_VIOLATION"))
                {
                    description = UIFrameworkManager.LanguageManager.GetString("PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_7");
                    errorCode = "0500.0039";
                }
                else if (errorDesc == UIFrameworkManager.LanguageManager.GetString("PRG_VAR_CONTINUOUS_UNDERLINE_VIOLATION"))
                {
                    description = UIFrameworkManager.LanguageManager.GetString("PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_3");
                    errorCode = "0500.0035";
                }
                else if (errorDesc == UIFrameworkManager.LanguageManager.GetString("PRG_VAR_UNDERLINE_AT_END_CHARACTER_VIOLATION"))
                {
                    description = UIFrameworkManager.LanguageManager.GetString("PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_4");
                    errorCode = "0500.0036";
                }
                else if (errorDesc == UIFrameworkManager.LanguageManager.GetString("PRG_VAR_SPECIAL_CHARACTERS_VIOLATION"))
                {
                    description = UIFrameworkManager.LanguageManager.GetString("PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_1");
                    errorCode = "0500.0033";
                }

                // A violation text that matches none of the branches leaves description and
                // errorCode null, so the method returns false and reports no error.
                if (!string.IsNullOrEmpty(description))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check whether the name of the variable is duplicated
        /// </summary>
        /// <param name="varWorkSheet">The variable work sheet</param>
        /// <param name="variableName">The name of the variable</param>
        /// <returns>true if the name is existed</returns>
        protected bool CheckVarNameDup(VarWorkSheet varWorkSheet, string variableName)
        {
            // Global sheets share one name table and all other sheets share another. A name is
            // only compared with names already recorded in the table for its own kind.
            if (varWorkSheet is GlobalVarWorkSheet)
            {
                // When gloVariables is null, this reports no duplicate and records nothing. That
                // happens outside CheckAllGlobalVar, for example when a single sheet is checked
                // through CheckVarInObject.
                if (this.gloVariables?.ContainsKey(variableName) ?? false)
                {
                    return true;
                }
                else
                {
                    // The first sheet to declare a name is stored as its owner, and every later
                    // occurrence is reported as a duplicate. Keys use the default string comparer,
                    // so "Motor" and "motor" are different names here.
                    this.gloVariables?.Add(variableName, varWorkSheet.Name);
                }
            }
            else
            {
                // When locVariables is null, this returns false and records nothing, just as the
                // global branch does.
                if (this.locVariables?.ContainsKey(variableName) ?? false)
                {
                    return true;
                }
                else
                {
                    this.locVariables?.Add(variableName, varWorkSheet.Name);
                }
            }
            return false;
        }

        /// <summary>
        /// Check all variables work sheet in the current project
        /// </summary>
        /// <param name="pou">The pou</param>
        /// <param name="project">The project</param>
        /// <returns>A list of error message</returns>
        protected abstract IEnumerable<ErrorMessage> CheckProgVarWorkSheet(POU pou, ProgrammingProject project);

        /// <summary>
        /// Check all variables work sheet in the current project
        /// </summary>
        /// <param name="pou">The pou</param>
        /// <param name="project">The project</param>
        /// <returns>A list of error message</returns>
        protected abstract IEnumerable<ErrorMessage> CheckFbVarWorkSheet(POU pou, ProgrammingProject project);


        /// <summary>
        /// Check all variables work sheet in the current project
        /// </summary>
        /// <param name="pou">The pou</param>
        /// <param name="project">The project</param>
        /// <returns>A list of error message</returns>
        protected abstract IEnumerable<ErrorMessage> CheckFuncVarWorkSheet(POU pou, ProgrammingProject project);

        /// <summary>
        /// Check the global variables in the variable work sheet
        /// </summary>
        /// <param name="varWorkSheet">The variable work sheet object</param>
        /// <param name="project">The project instance</param>
        /// <returns>A list of error messages</returns>
        protected abstract IEnumerable<ErrorMessage> CheckGlobalVarWorkSheet(GlobalVarWorkSheet varWorkSheet, ProgrammingProject project);

        #endregion

        #region protected methods
        /// <summary>
        /// Set the source type to local variable
        /// </summary>
        /// <param name="list">The list value</param>
        protected void SetSourceToLocalVar(IEnumerable<ErrorMessage> list)
        {
            // These methods change the SourceType of the messages in place and return nothing.
            // Callers keep using the same message objects.
            foreach (var item in list)
            {
                item.SourceType = SourceType.LocalVar;
            }
        }

        /// <summary>
        /// Set the source type to global variable
        /// </summary>
        /// <param name="list">The list value</param>
        protected void SetSourceToGlobalVar(IEnumerable<ErrorMessage> list)
        {
            foreach (var item in list)
            {
                item.SourceType = SourceType.GlobalVar;
            }
        }

        #endregion
    }
}
