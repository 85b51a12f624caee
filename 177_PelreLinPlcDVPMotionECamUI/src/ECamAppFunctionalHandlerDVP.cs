/*
 * Opens the DVP cam editor page and the dialogs it launches for cam settings, file export and file
 * import. Each dialog works on the ECamDataDVP passed in. The settings and import paths take an
 * undo snapshot before changing the data, refresh the bound editor view model when the cam has
 * one, and then notify the application through its data-changed interface. Export and import move
 * the cam as raw bytes through Export and Import, and report the outcome of the file step in a
 * message box.
 */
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
using PelreLin.Plc.DVP.Motion.ECam.Model;
using APPMSG = PelreLin.Component.Common.MultiLangMsg.ResourceGeneral;

namespace PelreLin.Plc.DVP.Motion.ECam.UI
{
    public static class ECamAppFunctionalHandlerDVP
    {
        /// <summary>
        /// 建立e cam user control page.
        /// </summary>
        /// <param name="ecamData">Information describing the electronic cam.</param>
        /// <returns>A Control.</returns>
        public static Control CreateECamUserControlPage(ECamDataDVP ecamData)
        {
            // A null cam gives a null control rather than an empty page, so callers must check the
            // result.
            if (ecamData == null)
                return null;

            // SetModel binds the common editor control to the DVP view model, whose overrides send
            // the page's settings, import and export actions back to this class.
            ViewModel_XtraUserControl_ECamEditorDVP viewModel = new ViewModel_XtraUserControl_ECamEditorDVP(ecamData);
            XtraUserControl_ECamEditorCommon xtraUserControl = new XtraUserControl_ECamEditorCommon();
            xtraUserControl.SetModel(viewModel);
            return xtraUserControl;
        }

        /// <summary>
        /// 打開e cam 屬性配置形式.
        /// </summary>
        /// <param name="ecamData">Information describing the electronic cam.</param>
        public static void OpenECamPropertyDialog(ECamDataDVP ecamData)
        {
            // The flag is true when the cam is bound to an open editor page or the security
            // manager is not locked. It is false only for a cam with no editor page while the lock
            // is on, and it is passed on as isCamPageEdit.
            bool isInMainForm = !(!(ecamData.BindingControl is ViewModel_XtraUserControl_ECamEditorDVP) && ecamData.SecurityMgr.IsLock()); //在凸輪頁面跟MainForm都沒出現過就要配置唯讀，避免修改到遺失
            ViewModel.ViewModel_XtraForm_ECamSettingDVP vm = new ViewModel.ViewModel_XtraForm_ECamSettingDVP(ecamData, isInMainForm);
            XtraForm_ECamSettingDVP setForm = new XtraForm_ECamSettingDVP(vm);
            // This is null when the cam has no editor page, and then no view refresh happens after
            // OK.
            ViewModel_XtraUserControl_ECamEditorDVP viewModel = ecamData.BindingControl as ViewModel_XtraUserControl_ECamEditorDVP;
            if (setForm.ShowDialog() == DialogResult.OK)
            {
                // The snapshot is taken before DoChange writes the new values, so undo returns to
                // the settings that were in place when the dialog opened.
                if (ecamData.UndoRedoManager.IsAllowedToAddUndo())
                    ecamData.UndoRedoManager.AddUndo(new CUndoCamOptionChanged(ecamData));
                vm.DoChange();
                viewModel?.UpdateView?.Invoke();
                // The application is told of the change only if its function object implements the
                // data-changed interface; otherwise no notice is sent.
                if (ecamData.SuperManager?.AppImpFuncObj is ICommponentDataChangedMethod compdse)
                {
                    compdse?.InformApplicationDataChanged(new ECamDataContentChanged(ecamData));
                }
            }
        }

        /// <summary>
        /// 開啟 ECam 輸出對話框.
        /// </summary>
        /// <param name="ecamData">Information describing the electronic cam.</param>
        public static void OpenECamExportDialog(ECamDataDVP ecamData)
        {
            SaveFileDialog sDialog = new SaveFileDialog();
            sDialog.Filter = "ECAM File|*.cambin";
            sDialog.Title = ResourceGeneral.ExportFile;
            sDialog.FilterIndex = 2;
            sDialog.RestoreDirectory = true;

            if (sDialog.ShowDialog() != DialogResult.OK)
                return;
            string exportFileName = sDialog.FileName;
            // The cam is serialised only once a path has been chosen.
            byte[] stream = ecamData.Export();
            try
            {
                // FileMode.Create truncates an existing file of the same name, so a re-export
                // overwrites it completely.
                using (FileStream fs = new FileStream(exportFileName, FileMode.Create, FileAccess.Write))
                {
                    fs.Write(stream, 0, stream.Length);
                }
                DisplayTool.MessageBox(ResourceGeneral.ExportSuccess, ResourceGeneral.Confirm, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                // The exception text is put on a second line of the warning so the user sees why
                // the write failed.
                DisplayTool.MessageBox(ResourceGeneral.ExportFail + "\n" + ex.Message, ResourceGeneral.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
        }


        /// <summary>
        /// 開啟 ECam 輸入對話框.
        /// </summary>
        /// <param name="ecamData">Information describing the electronic cam.</param>
        public static void OpenECamImportDialog(ECamDataDVP ecamData)
        {
            // This is null when no editor page is bound. It decides both whether an undo snapshot
            // is taken and whether the history is cleared after the import.
            var viewModel = ecamData.BindingControl as ViewModel_XtraUserControl_ECamEditorDVP;
            ECamManager ecamManager = ecamData.SuperManager;
            using (System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog())
            {
                openFileDialog.Filter = "ECAM File|*.cambin";
                openFileDialog.Title = ResourceGeneral.ImportFile;
                openFileDialog.FilterIndex = 2;
                openFileDialog.RestoreDirectory = true;
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    string importFileName = openFileDialog.FileName;
                    // The extension is lower-cased so that .DST and .dst take the same branch.
                    string ext = Path.GetExtension(importFileName).ToLower();
                    // This records whether this import pushed a snapshot, so the catch removes
                    // only its own entry.
                    bool undoAdded = false;
                    try
                    {
                        // The file is checked here so that a missing file reports a localised
                        // message through the same catch as a failed import.
                        if (!File.Exists(importFileName))
                            throw new Exception(importFileName + " " + ResourceGeneral.TheFileNotExist);

                        if (viewModel != null)
                        {
                            if (ecamData.UndoRedoManager.IsAllowedToAddUndo())
                            {
                                ecamData.UndoRedoManager.AddUndo(new CUndoCamOptionChanged(ecamData));
                                undoAdded = true;
                            }
                        }

                        // A .dst file is read as text and restored by RestoreIspImportFile; any
                        // other extension is read as raw bytes for Import.
                        if (ext.Equals(".dst"))
                        {
                            string importFileContent = File.ReadAllText(importFileName);
                            ecamData.RestoreIspImportFile(importFileContent);
                        }
                        else
                        {
                            byte[] importFileContent = File.ReadAllBytes(importFileName);
                            ecamData.Import(importFileContent);
                        }

                        // With no editor page, no snapshot was taken and the undo history is
                        // cleared instead. With a page, the view is redrawn from the imported
                        // data.
                        if (viewModel is null)
                        {
                            ecamData.UndoRedoManager.Clear();
                        }
                        else
                        {
                            viewModel.UpdateView();
                        }
                        if (ecamManager?.AppImpFuncObj is ICommponentDataChangedMethod compdse)
                        {
                            compdse?.InformApplicationDataChanged(new ECamDataContentChanged(ecamData));
                        }
                        DisplayTool.MessageBox(ResourceGeneral.ImportSuccess, ResourceGeneral.Confirm, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    catch (Exception ex)
                    {
                        // Drops the snapshot taken before the failed import, if this import took
                        // one.
                        if (undoAdded)
                            ecamData.UndoRedoManager.PopLastUndo();
                        DisplayTool.MessageBox(ResourceGeneral.ImportFail + "\n* " + ex.Message, ResourceGeneral.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
            }
        }
    }
}
