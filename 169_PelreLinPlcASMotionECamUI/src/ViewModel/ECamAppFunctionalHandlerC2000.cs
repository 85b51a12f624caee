/*
 * Static entry points for a C2000 cam: creating its editor page, the settings dialog, and CSV
 * export and import, following the same steps as the AS handler. The bound editor is found by
 * casting ecamData.BindingControl to ViewModel_XtraUserControl_ECamEditorExC2000, so an editor of
 * another type counts as none and refreshes are skipped. The settings dialog reuses the AS
 * settings form and view-model, which take the cam as ECamDataASBase. When the undo manager allows
 * it, each change is recorded for undo before it is applied.
 */
using System;
using System.IO;
using System.Windows.Forms;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Plc.AS.Motion.ECam.Model;
using PelreLin.Plc.AS.Motion.ECam.UI.Dialog;
using PelreLin.Plc.AS.Motion.ECam.UI.ViewModel;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.UI;
using PelreLin.Component.Motion.ECam.UI.ViewModel;
using PelreLin.Component.Motion.ECam.Model.UndoRedoData;
using PelreLin.Component.Motion.ECam.Model.DataChangedAction;

namespace PelreLin.Plc.AS.Motion.ECam.UI.ViewModel
{
    public static class ECamAppFunctionalHandlerC2000
    {
        public static Control CreateECamUserControlPage(ECamDataC2000 ecamData)
        {
            // A null cam yields no page, so callers must handle a null Control.
            if (ecamData == null)
            {
                return null;
            }

            // Pairing the shared view with the C2000 view-model routes its option, import and
            // export commands back to this class.
            ViewModel_XtraUserControl_ECamEditorExC2000 viewModelUserControlEditor = new ViewModel_XtraUserControl_ECamEditorExC2000(ecamData);

            XtraUserControl_ECamEditorCommon view = new XtraUserControl_ECamEditorCommon();
            view.SetModel(viewModelUserControlEditor);

            return view;
        }

        public static void OpenECamPropertyDialog(ECamDataC2000 ecamData)
        {
            // The AS settings view-model reads the manager's application object as
            // ECamAppImpFuncObject in its constructor, so that must hold for this cam's manager as
            // well.
            ViewModel_XtraForm_ECamSettingAS viewModelForm = new ViewModel_XtraForm_ECamSettingAS(ecamData);
            XtraForm_ECamSettingAS xtraForm_ECamSetting = new XtraForm_ECamSettingAS(viewModelForm);

            var viewModelUserControlEditor = ecamData.BindingControl as ViewModel_XtraUserControl_ECamEditorExC2000;
            // Nothing changes, and nothing is recorded or announced, unless the user confirms with
            // OK.
            if (xtraForm_ECamSetting.ShowDialog() == DialogResult.OK)
            {
                // Recorded while the cam still holds the old settings, because DoChange runs
                // afterwards.
                if (ecamData.UndoRedoManager.IsAllowedToAddUndo())
                {
                    ecamData.UndoRedoManager.AddUndo(
                        new CUndoCamOptionChanged(ecamData));
                }

                viewModelForm.DoChange();
                viewModelUserControlEditor?.UpdateView?.Invoke();

                // A notification is sent only when a manager exists and its application object
                // implements the data-changed interface.
                if (ecamData.SuperManager?.AppImpFuncObj is ICommponentDataChangedMethod appMethod)
                {
                    appMethod?.InformApplicationDataChanged(
                            new ECamDataContentChanged(ecamData));
                }
            }
        }

        public static void OpenECamExportDialog(ECamDataC2000 ecamData)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "CSV File|*.csv";
            saveFileDialog.Title = ResourceGeneral.ExportFile;
            saveFileDialog.FilterIndex = 2;
            saveFileDialog.RestoreDirectory = true;

            // Only a confirmed save writes a file, and an existing file at that path is
            // overwritten.
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // Get the path of specified file
                    var filePath = saveFileDialog.FileName;

                    var commData = ecamData.GetExportSlavePositionData();

                    File.WriteAllText(filePath, commData);

                    DisplayTool.MessageBox(ResourceGeneral.ExportSuccess, ResourceGeneral.Confirm, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                catch (Exception e)
                {
                    // Failures from building or writing the data are shown with their message and
                    // not rethrown.
                    DisplayTool.MessageBox(ResourceGeneral.ExportFail + "\n" + e.Message, ResourceGeneral.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        public static void OpenECamImportDialog(ECamDataC2000 ecamData)
        {
            var viewModelUserControlEditor = ecamData.BindingControl as ViewModel_XtraUserControl_ECamEditorExC2000;

            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = "CSV File|*.csv";
                openFileDialog.FilterIndex = 2;
                openFileDialog.RestoreDirectory = true;

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    bool undoAdded = false;
                    try
                    {
                        var filePath = openFileDialog.FileName;

                        // undoAdded records whether this call pushed an undo entry, so the catch
                        // block knows whether one exists to remove.
                        if (viewModelUserControlEditor != null && ecamData.UndoRedoManager.IsAllowedToAddUndo())
                        {
                            ecamData.UndoRedoManager.AddUndo(
                                new CUndoCamOptionChanged(ecamData));
                            undoAdded = true;
                        }

                        // A read or parse exception jumps to the catch, skipping the refresh and
                        // the success message.
                        string result = File.ReadAllText(filePath);
                        ecamData.ImportSlavePositionData(result);

                        //這個undo是給console環境所用，若沒有binding control，就是console mode
                        if (viewModelUserControlEditor == null)
                        {
                            ecamData.UndoRedoManager.Clear();
                        }

                        // Refreshes only when a C2000 editor is bound.
                        viewModelUserControlEditor?.UpdateView();

                        DisplayTool.MessageBox(ResourceGeneral.ImportSuccess, ResourceGeneral.Confirm, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    catch (Exception e)
                    {
                        // Only the undo added in this call is popped; none is in console mode
                        // or when undo was not allowed.
                        if (undoAdded)
                            ecamData.UndoRedoManager.PopLastUndo();
                        DisplayTool.MessageBox(ResourceGeneral.ImportFail + "\n" + e.Message, ResourceGeneral.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
            }
        }
    }
}
