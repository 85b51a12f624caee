/*
 * View model for building a list of alias variables to import. The add command checks that the
 * alias-for name resolves to a project variable and that the alias name is not already used. It
 * also checks that the name passes the name and keyword validators. It then appends a new variable
 * that takes the target's data type and the first scope. Confirm hands the whole view model to the
 * confirm action, and cancel and add raise their own actions. ProgrammingProject, KeyWordManager
 * and VarScopeList must be set before the add command runs.
 */
using PelreLin.DranoVel.IntelliSense.Module;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace PelreLin.DranoVel.CornerProgramming.View
{
	/// <summary>
	/// CornerImportSearchTagViewModel
	/// </summary>
	public class CornerImportSearchTagViewModel : ViewModelBase
	{
		public CornerImportSearchTagViewModel()
		{
			VarList = new ObservableCollection<Variable>();
		}

		public ProgrammingProject ProgrammingProject { get; set; }

		/// <summary>
		/// Gets or sets keyword manager.
		/// </summary>
		public KeyWordManager KeyWordManager { get; set; }

		/// <summary>
		/// Gets or sets var scope collection.
		/// </summary>
		public ObservableCollection<VarScope> VarScopeList { get; set; }

		public ISearchLogic<ICSharpCode.AvalonEdit.CodeCompletion.ICompletionData> ProgrammingVariableSearchLogic
		{
			get { return GetProperty(() => ProgrammingVariableSearchLogic); }
			set { SetProperty(() => ProgrammingVariableSearchLogic, value); }
		}

		public IEnumerable<BaseType> SearchBaseTypes
		{
			get { return GetProperty(() => SearchBaseTypes); }
			set { SetProperty(() => SearchBaseTypes, value); }
		}

		public string PlcVarName
		{
			get { return GetProperty(() => PlcVarName); }
			set
			{
				// Skips SetProperty when the value is unchanged.
				if (PlcVarName != value)
				{
					SetProperty(() => PlcVarName, value);
				}
			}
		}

		public ObservableCollection<Variable> VarList
		{
			get { return GetProperty(() => VarList); }
			set { SetProperty(() => VarList, value); }
		}

		/// <summary>
		/// Backing field for SelectRow; the delete command and its can-execute check read it
		/// directly.
		/// </summary>
		private Variable selectRow;

		/// <summary>
		/// Gets or sets Row selected.
		/// </summary>
		public Variable SelectRow
		{
			get { return this.selectRow; }
			set { SetProperty(ref this.selectRow, value, () => this.SelectRow); }
		}

		private ICommand addCommand;
		private ICommand delCommand;
		private ICommand confirmCommand;
		private ICommand cancelCommand;
		private string aliasForField;
		private string aliasNameField;

		/// <summary>
		/// Raised by click confirm button.
		/// </summary>
		public Action<CornerImportSearchTagViewModel> CornerImportSearchTagViewModelConfirm;

		/// <summary>
		/// Raised by click cancel button.
		/// </summary>
		public Action CornerImportSearchTagViewModelCancel;

		/// <summary>
		/// Raised by click add button.
		/// </summary>
		public Action CornerImportSearchTagViewModelAdd;

		public string AliasForField
		{
			get
			{
				return this.aliasForField;
			}

			set
			{
				if (this.aliasForField != value)
				{
					this.aliasForField = value;
					RaisePropertyChanged("AliasForField");
				}
			}
		}

		public string AliasNameField
		{
			get
			{
				return this.aliasNameField;
			}

			set
			{
				if (this.aliasNameField != value)
				{
					this.aliasNameField = value;
					RaisePropertyChanged("AliasNameField");
				}
			}
		}

		/// <summary>
		/// When the alias-for target is itself an alias in a global sheet with a base tag, that
		/// base tag is copied, so chained aliases share one base. Otherwise the alias-for text
		/// itself becomes the base tag and false is returned.
		/// </summary>
		private bool TryGetBaseTag(out string outBaseTag)
		{
			if (TracePreVariableByAliasFor(this.aliasForField, out Variable variable))
			{
				outBaseTag = variable.BaseTag;
				return true;
			}
			else
			{
				outBaseTag = this.aliasForField;
				return false;
			}
		}

		/// <summary>
		/// 取得先前變數(G/O/I)
		/// </summary>
		public bool TracePreVariableByAliasFor(string aliasFor, out Variable variable)
		{
			// 取得名稱、取得型別尋找資料
			foreach (var globalVarWorkSheet in ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList)
			{
				// Matching is exact and case-sensitive, scanning sheets in order. Only a variable
				// with both AliasFor and BaseTag set counts, and the first such match wins.
				foreach (var newVariable in globalVarWorkSheet.VariableWorkSheet)
				{
					if (newVariable.Name == aliasFor)
					{
						if (!string.IsNullOrEmpty(newVariable?.AliasFor))
						{
							if (!string.IsNullOrEmpty(newVariable?.BaseTag))
							{
								variable = newVariable;
								return true;
							}
						}
					}
				}
			}

			variable = null;
			return false;
		}

		/// <summary>
		/// Gets AddCommand.
		/// </summary>
		public ICommand AddCommand
		{
			get
			{
				return this.addCommand ?? (this.addCommand = DelegateCommandFactory.Create(this.OnAdd, this.CanAddButtonExecute));
			}
		}

		private void OnAdd()
		{
			// The returned bool is ignored; a null variable is what marks a missing target.
			this.ProgrammingProject.TryGetVarByName(this.aliasForField, out Variable variable, false);
			if (variable == null)
			{
				MsgUtility.ShowInvalidErrorMessge(this.aliasForField, "");
				return;
			}

			// An alias may not reuse its own target's name, compared ignoring case.
			if (this.aliasForField.Equals(this.aliasNameField, StringComparison.OrdinalIgnoreCase))
			{
				MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated") + " : " + this.aliasNameField, UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), "",
														MessageBoxButton.OK, MessageBoxImage.Warning, default(ButtonType));
				return;
			}

			// The duplicate check against names already added uses case-sensitive equality.
			if (this.VarList.Any(x =>
			{
				return x.Name == this.aliasNameField;
			}))
			{
				MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated") + " : " + this.aliasNameField, UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), "",
														MessageBoxButton.OK, MessageBoxImage.Warning, default(ButtonType));
				return;
			}

			// A non-null result from GetNameError means the name was rejected.
			if (ValidationNameHelper.GetNameError(this.aliasNameField, 42) != null)
			{
				MsgUtility.ShowInvalidErrorMessge(this.aliasNameField, "");
				return;
			}

			if (!this.KeyWordManager.IsValidObjectName(this.aliasNameField))
			{
				MsgUtility.ShowInvalidErrorMessge(this.aliasNameField, "");
				return;
			}

			// The result is ignored because baseTag is filled in either way.
			TryGetBaseTag(out string baseTag);
			// First() throws if VarScopeList is empty.
			Variable tmp = new Variable(this.aliasNameField, variable.DataType, this.VarScopeList.First())
			{
				AliasFor = this.aliasForField,
				BaseTag = baseTag
			};
			this.VarList.Add(tmp);

			// Lets the view clear its inputs only after a variable was actually added.
			this.CornerImportSearchTagViewModelAdd?.Invoke();
		}

		private bool CanAddButtonExecute()
		{
			return true;
		}

		/// <summary>
		/// Gets DelCommand.
		/// </summary>
		public ICommand DelCommand
		{
			get
			{
				return this.delCommand ?? (this.delCommand = DelegateCommandFactory.Create(this.OnDel, this.CanDelButtonExecute));
			}
		}

		private void OnDel()
		{
			this.VarList.Remove(this.selectRow);
		}

		private bool CanDelButtonExecute()
		{
			bool result = false;
			// The selected row must still be in the list, since it can be removed while staying
			// selected.
			if (this.selectRow != null && this.VarList.IndexOf(this.selectRow) != -1)
			{
				result = true;
			}

			return result;
		}

		/// <summary>
		/// Gets ConfirmCommand.
		/// </summary>
		public ICommand ConfirmCommand
		{
			get
			{
				return this.confirmCommand ?? (this.confirmCommand = DelegateCommandFactory.Create(this.OnConfirm, this.CanOKButtonExecute));
			}
		}

		private void OnConfirm()
		{
			this.CornerImportSearchTagViewModelConfirm?.Invoke(this);
		}

		private bool CanOKButtonExecute()
		{
			bool result = false;

			// Confirm stays disabled until at least one alias has been added.
			if (this.VarList != null && this.VarList.Count() > 0)
			{
				result = true;
			}

			return result;
		}

		/// <summary>
		/// Gets CancelCommand.
		/// </summary>
		public ICommand CancelCommand
		{
			get
			{
				return this.cancelCommand ?? (this.cancelCommand = DelegateCommandFactory.Create(this.OnCancel, this.CanButtonExecute));
			}
		}

		private void OnCancel()
		{
			this.CornerImportSearchTagViewModelCancel?.Invoke();
		}

		private bool CanButtonExecute()
		{
			return true;
		}
	}
}
