/*
 * Builds the corner cam editor page and runs the settings, import and export dialogs for a cam
 * data object. The settings and import paths follow the same sequence: record an undo snapshot,
 * change the data, refresh the bound editor view model if there is one, then notify the
 * application through the manager's AppImpFuncObj when it implements ICommponentDataChangedMethod.
 * Import first decodes the file into a separate data object, so a locked file's password is
 * checked before the target is touched. Errors from reading, importing and writing files are shown
 * in a message box instead of being thrown to the caller.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.DataChangedAction;
using PelreLin.Component.Motion.ECam.Model.UndoRedoData;
using PelreLin.Component.Motion.ECam.UI;
using PelreLin.Component.Motion.ECam.UI.ViewModel;
using PelreLin.Plc.Corner.Motion.ECam.Model;
using PelreLin.Plc.Corner.Motion.ECam.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace PelreLin.Plc.Corner.Motion.ECam.UI.ViewModel
{
	public static class ECamAppFunctionalHandlerCorner
	{
		/// <summary>
		/// A null data object yields no control; otherwise the corner editor view model is bound to
		/// the common editor view through SetModel.
		/// </summary>
		public static Control CreateECamUserControlPage(ECamDataCorner ecamData)
		{
			if (ecamData == null) return null;
			ViewModel_XtraUserControl_ECamEditorCorner vm = new ViewModel_XtraUserControl_ECamEditorCorner(ecamData);
			XtraUserControl_ECamEditorCommon view = new XtraUserControl_ECamEditorCommon();
			view.SetModel(vm);
			return view;

		}

		/// <summary>
		/// Nothing is written to the data unless the form closes with OK; cancelling leaves the
		/// options and the undo history untouched.
		/// </summary>
		public static void OpenECamPropertyDialog(ECamDataCorner ecamData)
		{
			var vm = new ViewModel_XtraForm_ECamSettingCorner(ecamData);

			var form = new XtraForm_ECamSettingCorner(vm);
			// The cast gives null when the data is not bound to a corner editor view model, and
			// the view refresh below is then skipped.
			var ECamEditorControl = ecamData.BindingControl as ViewModel_XtraUserControl_ECamEditorCorner;
			if (form.ShowDialog() == DialogResult.OK)
			{
				// The snapshot is taken before DoChange so that undoing restores the options as
				// they were before the dialog.
				if (ecamData.UndoRedoManager.IsAllowedToAddUndo())
					ecamData.UndoRedoManager.AddUndo(new CUndoCamOptionChanged(ecamData));
				vm.DoChange();
				ECamEditorControl?.UpdateView?.Invoke();
				var vm_app = ecamData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod;
				if (vm_app != null)
				{
					if (vm_app != null)
					{
						vm_app.InformApplicationDataChanged(new ECamDataContentChanged(ecamData));
					}
				}
			}
		}

		/// <summary>
		/// The file replaces the content of ecamData in place, so its ID and its slot in the
		/// manager are kept.
		/// </summary>
		public static void OpenECamImportDialog(ECamDataCorner ecamData)
		{

			var ECamEditorControl = ecamData.BindingControl as ViewModel_XtraUserControl_ECamEditorCorner;
			ECamManager Mgr = ecamData.SuperManager;
			using (var dialog = new OpenFileDialog())
			{
				dialog.Filter = "ECAM File|*.cambin";
				dialog.Title = ResourceGeneral.ImportFile;
				dialog.FilterIndex = 2;
				dialog.RestoreDirectory = true;

				if (dialog.ShowDialog() != DialogResult.OK)
				{
					return;
				}

				string fName = dialog.FileName;
				bool undoAdded = false;

				try
				{
					byte[] arr = File.ReadAllBytes(fName);
					// The throwaway object lets a locked file be rejected at the password prompt
					// before ecamData is modified.
					IECamData testImportData = Mgr.CreateECamData();
					testImportData.Import(arr);
					if (testImportData.SecurityMgr.IsLock())
					{
						var xtraForm_CheckPassword = new XtraForm_CheckPassword(new ViewModel_XtraForm_CheckPassword(testImportData.SecurityMgr));
						if (xtraForm_CheckPassword.ShowDialog() == DialogResult.Cancel)
						{
							// Returning here leaves the using block, so the file dialog is still
							// disposed.
							return;
						}
					}
					// An undo entry is recorded only while an editor view model is bound to this
					// data.
					if (ECamEditorControl != null)
					{
						if (ecamData.UndoRedoManager.IsAllowedToAddUndo())
						{
							ecamData.UndoRedoManager.AddUndo(new CUndoCamOptionChanged(ecamData));
							undoAdded = true;
						}
					}
					ecamData.Import(arr);
					// With no editor bound, no undo entry was added above, and the existing
					// history is cleared once the content has been replaced.
					if (ECamEditorControl == null)
					{
						ecamData.UndoRedoManager.Clear();
					}
					ECamEditorControl?.UpdateView();

					var vm_app = Mgr?.AppImpFuncObj as ICommponentDataChangedMethod;

					if (vm_app != null)
					{
						if (vm_app != null)
						{
							vm_app.InformApplicationDataChanged(new ECamDataContentChanged(ecamData));
						}
					}
					DisplayTool.MessageBox(ResourceGeneral.ImportSuccess, ResourceGeneral.Confirm, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				catch (Exception ex)
				{
					// On failure, the undo entry added by this import is dropped so the history
					// does not hold a step for an import that never happened.
					if (undoAdded)
						ecamData.UndoRedoManager.PopLastUndo();
					DisplayTool.MessageBox($"{ResourceGeneral.ImportFail}\n" + ex.Message, ResourceGeneral.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}

		public static void OpenECamExportDialog(ECamDataCorner ecamData)
		{
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.Filter = "ECAM File|*.cambin";
				dialog.Title = ResourceGeneral.ExportFile;
				dialog.FilterIndex = 2;
				dialog.RestoreDirectory = true;

				if (dialog.ShowDialog() != DialogResult.OK)
					return;

				string fName = dialog.FileName;
				byte[] arr = ecamData.Export();
				try
				{

					// FileMode.Create overwrites any existing file at the chosen path.
					using (FileStream stream = new FileStream(fName, FileMode.Create, FileAccess.Write))
					{
						stream.Write(arr, 0, arr.Length);
					}
					DisplayTool.MessageBox(ResourceGeneral.ExportSuccess, ResourceGeneral.Confirm, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				catch (Exception ex)
				{
					DisplayTool.MessageBox($"{ResourceGeneral.ExportFail}" + "\n" + ex.Message, ResourceGeneral.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}

		/// <summary>
		/// Unlike OpenECamImportDialog, this adds the file as a new cam to the manager instead of
		/// overwriting an existing one.
		/// </summary>
		public static void ImportExistECamTable(ECamManagerCorner manager)
		{
			try
			{
				if (manager == null)
					throw new Exception($"There is no ECamManager!");
				// An empty list of unused IDs means the manager already holds its maximum number
				// of cams, and the message includes that maximum.
				if (manager.GetECamUnUsedIDList().Count() == 0)
					throw new Exception($"{ResourceECam.EcamNumberExceedsLimit}{manager.Properties.MaxSupportECamNumber}");

				using (OpenFileDialog dialog = new OpenFileDialog())
				{
					dialog.Filter = "ECAM File|*.cambin";
					dialog.Title = ResourceGeneral.ImportFile;
					dialog.FilterIndex = 2;
					dialog.RestoreDirectory = true;

					if (dialog.ShowDialog() == DialogResult.OK)
					{
						string fName = dialog.FileName;
						byte[] arr = File.ReadAllBytes(fName);
						// The file is loaded into a freshly created data object, which is then
						// handed to the manager as a one-item list.
						var newECamData = manager.CreateECamData() as ECamData;
						newECamData.ImportByNew(arr);

						manager.AddExistECamData(new List<IECamData>() { newECamData });
						DisplayTool.MessageBox(ResourceGeneral.ImportSuccess, ResourceGeneral.Confirm, MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
				}
			}
			catch (Exception ex)
			{
				DisplayTool.MessageBox($"{ResourceGeneral.ImportFail}" + "\n" + ex.Message, ResourceGeneral.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
	}
}
