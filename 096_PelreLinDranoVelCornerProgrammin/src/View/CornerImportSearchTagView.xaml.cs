/*
 * Code-behind for the tag-import control. It keeps the view model it was built with and clears the
 * alias text boxes whenever that view model's add action fires after a successful add. The
 * IntelliSense handlers refresh each combo box's suggestions on load, popup open and text change.
 * On popup close, they merge the chosen completion into the typed text.
 */
using PelreLin.DranoVel.IntelliSense.CustomControl;
using DevExpress.Xpf.Editors;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.CornerProgramming.View
{
	/// <summary>
	/// CornerImportSearchTagView.xaml 的互動邏輯
	/// </summary>
	public partial class CornerImportSearchTagView : UserControl
	{
		private CornerImportSearchTagViewModel viewModel;

		/// <summary>
		/// Text typed before a completion is applied; PopupClosing stores it and PopupClosed reads
		/// it.
		/// </summary>
		private string tmpVarName = "";

		public CornerImportSearchTagView(CornerImportSearchTagViewModel viewModel)
		{
			InitializeComponent();

			this.viewModel = viewModel;
			viewModel.CornerImportSearchTagViewModelAdd += OnCornerImportSearchTagViewModelAdd;
		}

		~CornerImportSearchTagView()
		{
			// Assigning null after unsubscribing also drops any other handlers attached to the
			// view model's add action.
			viewModel.CornerImportSearchTagViewModelAdd -= OnCornerImportSearchTagViewModelAdd;
			viewModel.CornerImportSearchTagViewModelAdd = null;
		}

		/// <summary>
		/// 執行加入的步驟
		/// </summary>
		private void OnCornerImportSearchTagViewModelAdd()
		{
			AliasForTextBox.Text = string.Empty;
			AliasForTextBox.IsPopupOpen = false;
			AliasNameTextBox.Text = string.Empty;
		}

		#region IntelliSense function

		private void IntelliSenseComboBoxEdit_Loaded(object sender, RoutedEventArgs e)
		{
			var box = sender as IntelliSenseComboBoxEdit;
			if (box == null)
			{
				return;
			}

			box.SetString();
			box.IsPopupOpen = false;
		}

		private void IntelliSenseComboBoxEdit_PopupOpened(object sender, RoutedEventArgs e)
		{
			var box = sender as IntelliSenseComboBoxEdit;
			if (box == null)
			{
				return;
			}

			box.SetString();
		}

		private void IntelliSenseComboBoxEdit_TextChanged(object sender, RoutedEventArgs e)
		{
			var box = sender as IntelliSenseComboBoxEdit;
			if (box == null)
			{
				return;
			}

			box.SetString();
		}

		private void IntelliSense_Validate(object sender, ValidationEventArgs e)
		{
			// Accepts any text, so the editor never blocks input on validation.
			e.IsValid = true;
			e.Handled = true;
		}

		private void IntelliSenseComboBoxEdit_PopupClosing(object sender, ClosePopupEventArgs e)
		{
			var box = sender as IntelliSenseComboBoxEdit;
			if (box == null)
			{
				return;
			}

			this.tmpVarName = box.DisplayText;
		}

		private void IntelliSenseComboBoxEdit_PopupClosed(object sender, ClosePopupEventArgs e)
		{
			var box = sender as IntelliSenseComboBoxEdit;
			if (box == null)
			{
				return;
			}

			// Only the segment after the last dot is replaced: "Motor." plus "Speed" gives
			// "Motor.Speed", and "Motor.Sp" is cut to "Motor." before "Speed" is appended. Text
			// without a dot is replaced whole.
			if (this.tmpVarName != box.SelectedText && box.SelectedText.Length > 0)
			{
				if (this.tmpVarName.Contains("."))
				{
					if (this.tmpVarName.EndsWith("."))
					{
						box.Text = this.tmpVarName + box.SelectedText;
					}
					else
					{
						box.Text = this.tmpVarName.Remove(this.tmpVarName.LastIndexOf(".") + 1) + box.SelectedText;
					}
				}
				else
				{
					box.Text = box.SelectedText;
				}

				// Puts the caret at the end of the merged text.
				box.Select(box.Text.Length, 0);
				box.IsPopupOpen = false;
			}
		}

		#endregion IntelliSense function
	}
}
