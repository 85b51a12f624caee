using System;
using System.IO;
using System.Windows.Forms;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.DataChangedAction;
using PelreLin.Component.Motion.ECam.Model.UndoRedoData;
using PelreLin.Component.Motion.ECam.UI;
using PelreLin.Plc.WJ.Motion.ECam.Model;

namespace PelreLin.Plc.WJ.Motion.ECam.UI.ViewModel
{
    /// <summary>
    /// Entry points for the WJ cam editor: create the editor page, and open the settings, import
    /// and export dialogs, each working on one ECamDataWJ.
    /// </summary>
    public static class ECamAppFunctionalHandlerWJ
    {
        public static Control CreateECamUserControlPage(ECamDataWJ ecamData)
        {
            if (ecamData == null)
                return null;
            var control = new XtraUserControl_ECamEditorCommon();
            control.SetModel(new ViewModel_XtraUserControl_ECamEditorExWJ(ecamData));
            return control;
        }

        /// <summary>
        /// The cam page of the dialog is shown unless the cam is locked and shown in no editor page.
        /// </summary>
        public static void OpenECamPropertyDialog(ECamDataWJ ecamData)
        {
            bool isCamPageEdit = ecamData.BindingControl is ViewModel_XtraUserControl_ECamEditorExWJ || !ecamData.SecurityMgr.IsLock();
            var vm = new ViewModel_XtraForm_ECamSettingWJ(ecamData, isCamPageEdit);
            var form = new XtraForm_ECamSettingWJ(vm);
            if (form.ShowDialog() == DialogResult.OK)
            {
                if (ecamData.UndoRedoManager.IsAllowedToAddUndo())
                    ecamData.UndoRedoManager.AddUndo(new CUndoCamOptionChanged(ecamData));
                vm.DoChange();
                (ecamData.BindingControl as ViewModel_XtraUserControl_ECamEditorExWJ)?.UpdateView?.Invoke();
                (ecamData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod)?.InformApplicationDataChanged(new ECamDataContentChanged(ecamData));
            }
        }

        public static void OpenECamExportDialog(ECamDataWJ ecamData)
        {
            using (var dialog = new SaveFileDialog { Filter = "ECAM File|*.cambin", Title = ResourceGeneral.ExportFile, RestoreDirectory = true })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;
                try
                {
                    File.WriteAllBytes(dialog.FileName, ecamData.Export());
                    DisplayTool.MessageBox(ResourceGeneral.ExportSuccess, ResourceGeneral.Confirm, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                catch (Exception ex)
                {
                    DisplayTool.MessageBox(ResourceGeneral.ExportFail + "\n" + ex.Message, ResourceGeneral.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// A failed import drops the undo step taken before it.
        /// </summary>
        public static void OpenECamImportDialog(ECamDataWJ ecamData)
        {
            var viewModel = ecamData.BindingControl as ViewModel_XtraUserControl_ECamEditorExWJ;
            using (var dialog = new OpenFileDialog { Filter = "ECAM File|*.cambin", Title = ResourceGeneral.ImportFile, RestoreDirectory = true })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;
                bool undoAdded = false;
                try
                {
                    if (viewModel != null && ecamData.UndoRedoManager.IsAllowedToAddUndo())
                    {
                        ecamData.UndoRedoManager.AddUndo(new CUndoCamOptionChanged(ecamData));
                        undoAdded = true;
                    }
                    ecamData.Import(File.ReadAllBytes(dialog.FileName));
                    if (viewModel == null)
                        ecamData.UndoRedoManager.Clear();
                    else
                        viewModel.UpdateView();
                    (ecamData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod)?.InformApplicationDataChanged(new ECamDataContentChanged(ecamData));
                    DisplayTool.MessageBox(ResourceGeneral.ImportSuccess, ResourceGeneral.Confirm, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                catch (Exception ex)
                {
                    if (undoAdded)
                        ecamData.UndoRedoManager.PopLastUndo();
                    DisplayTool.MessageBox(ResourceGeneral.ImportFail + "\n* " + ex.Message, ResourceGeneral.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }
    }
}
