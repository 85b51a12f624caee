/*
 * Defines the shared context and base class for checking variables that are imported into local or
 * global variable worksheets. ImportVarCheckInfo bundles one variable with its worksheet, the
 * available base and array type lists, the project, column names and the caller's error list. Its
 * AddErrorListItem appends to that list, so reported problems reach the caller directly instead of
 * being returned. ImportVariableChecker takes the keyword, address, type, option and initial-value
 * helpers at construction and exposes them to subclasses, which implement the local and global
 * worksheet checks.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Checker.Option;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.Programming.Checker.Tag
{
	/// <summary>
	/// Per-variable context object. Every reference is stored as given, so the error list and the
	/// collections stay shared with whoever built it.
	/// </summary>
	public class ImportVarCheckInfo
    {
		public ImportVarCheckInfo(Variable variable, VarWorkSheet varWorkSheet, ObservableCollection<PelreLin.DranoVel.Tag.Type.BaseType> baseTypeList, ObservableCollection<PelreLin.DranoVel.Tag.Type.BaseType> arraytypeList, ProgrammingProject project, List<IErrorListItem> errorList, List<string> columns)
		{
            this.Variable = variable;
			this.varWorkSheet= varWorkSheet;
            this.baseTypeList = baseTypeList;
            this.arraytypeList = arraytypeList;
            this.project = project;
			this.errorList = errorList;
            this.Columns = columns;
        }
        private ObservableCollection<PelreLin.DranoVel.Tag.Type.BaseType> baseTypeList;
        private ObservableCollection<PelreLin.DranoVel.Tag.Type.BaseType> arraytypeList;
        /// <summary>
        /// Not set anywhere in this class, so every item added through AddErrorListItem carries the
        /// enum's default value as its CompilerType.
        /// </summary>
        private UIFramework.Modules.ErrorList.ErrorListType errorListType;
        /// <summary>
        /// Items added through this context are always reported as warnings, because nothing here
        /// changes this value.
        /// </summary>
        private ErrorListItemType itemType = ErrorListItemType.Warning;

        private List<IErrorListItem> errorList;
        private ProgrammingProject project;
        private VarWorkSheet varWorkSheet;
        public Variable Variable { get; set; }
		public VarWorkSheet VarWorkSheet
		{
			get
			{
				return varWorkSheet;
			}
		}

        public ProgrammingProject Project
        {
			get
			{
                return project;
			}
        }

        public ObservableCollection<PelreLin.DranoVel.Tag.Type.BaseType> BaseTypeList
        {
            get
            {
                return baseTypeList;
            }
        }

        public ObservableCollection<PelreLin.DranoVel.Tag.Type.BaseType> ArraytypeList
        {
            get
            {
                return arraytypeList;
            }
        }

        public List<string> Columns { get; set; }

        /// <summary>
        /// Appends a new entry to the caller-owned list rather than returning it. The parameters
        /// map directly to Description, Program and Position, and the compiler type and item level
        /// come from the fields above.
        /// </summary>
        public void AddErrorListItem(string desciption,string program, string position)
		{
			errorList.Add(new UIFramework.Modules.ErrorList.ErrorListItem() { CompilerType = errorListType, ItemType = itemType, Program = program, Position = position, Description = desciption });
		}
    }
	/// <summary>
	/// Subclasses receive the helper objects once, through the protected constructor, and implement
	/// the two worksheet checks. The helpers cannot be replaced after construction.
	/// </summary>
	public abstract class ImportVariableChecker
	{
        private KeyWordManager keyWordManager;

        protected KeyWordManager KeyWordManager
        {
            get
            {
                return keyWordManager;
            }
        }

		public IVariableOption VariableOption
		{
			get
			{
				return variableOption;
			}
		}

		protected AddressManager AddressManager
		{
			get
			{
				return addressManager;
			}
		}

		protected VarTypeChecker VarTypeChecker
		{
			get
			{
				return varTypeChecker;
			}
		}

		/// <summary>
		/// Unlike the helpers, this is not set by the constructor, so it stays null until a caller
		/// assigns it.
		/// </summary>
		public List<string> Columns { get; set; }

		protected VarInitialValueChecker VarInitialValueChecker
		{
			get
			{
				return varInitialValueChecker;
			}
		}

		/// <summary>
		/// Checks variables bound for a POU's local worksheet. The caller supplies
		/// validLocalVarList, and how that list is used is left to the implementation.
		/// </summary>
		public abstract void CheckLocalVarWorkSheet(IEnumerable<Variable> list, POU pou, ProgrammingProject project, List<Variable> validLocalVarList);

		/// <summary>
		/// Global counterpart of the local check. The target is a GlobalVarWorkSheet instead of a
		/// POU, and the caller supplies validGlobalVarList.
		/// </summary>
		public abstract void CheckGlobalVarWorkSheet(IEnumerable<Variable> list, GlobalVarWorkSheet varWorkSheet, ProgrammingProject project, List<Variable> validGlobalVarList);

        private AddressManager addressManager;
        private VarTypeChecker varTypeChecker;
		private IVariableOption variableOption;
		private VarInitialValueChecker varInitialValueChecker;

        protected ImportVariableChecker(KeyWordManager keyWordManager, AddressManager addressManager, VarTypeChecker varTypeChecker, IVariableOption variableOption, VarInitialValueChecker varInitialValueChecker)
        {
            this.keyWordManager = keyWordManager;
            this.addressManager = addressManager;
            this.varTypeChecker = varTypeChecker;
			this.variableOption = variableOption;
			this.varInitialValueChecker = varInitialValueChecker;
		}
    }
}
