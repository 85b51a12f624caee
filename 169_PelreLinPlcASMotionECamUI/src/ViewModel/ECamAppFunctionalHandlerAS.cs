/*
 * Static entry points that the AS cam editor uses to open dialogs and move cam data into and out
 * of an ECamDataAS. They cover a transfer dialog, the settings dialog, CSV export and import, and
 * restoring two kinds of uploaded byte data. Each method that changes the data first finds the
 * bound editor by casting ecamData.BindingControl to the AS editor view-model. When the undo
 * manager allows it, the method then adds an undo entry, applies the change and refreshes the
 * editor if one was found. The settings path also informs the application through its data-changed
 * interface, while the byte-restore paths mark the cam as modified.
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
using PelreLin.Component.Motion.ECam.UI.ViewModel;
using PelreLin.Plc.AS.Motion.ECam.UI.ViewModel;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.UI;
using PelreLin.Component.Motion.ECam.Model.UndoRedoData;
using PelreLin.Component.Motion.ECam.Model.DataChangedAction;

namespace PelreLin.Plc.AS.Motion.ECam.UI.ViewModel
{
    /// <summary>
    /// Holds no state; every call works only on the ECamDataAS passed in.
    /// </summary>
    public static class ECamAppFunctionalHandlerAS
    {
        /// <param name="isDownload">要從AS下載的話傳true，若要上傳到AS傳false</param>
        public static void OpenECamDownloadDialog(ECamDataAS ecamData, bool isDownload)
        {
            var viewmodelUserControlEditor = ecamData.BindingControl as ViewModel_XtraUserControl_ECamEditorExAS;

            // The dialog is modal, so this method returns only after the user closes it. The
            // direction flag goes only to the view-model, and the dialog result is not inspected.
            XtraForm_ECamDownload xtraForm_ECamDownload = new XtraForm_ECamDownload(
                new ViewModel_XtraForm_ECamDownloadAS(ecamData, isDownload));

            xtraForm_ECamDownload.ShowDialog();
        }

        /// <summary>
        /// 目前串好彩2000和AS的CAM UI和ViewModel，但AS的CAM也可能提供自己的View跟ViewModel
        /// </summary>
        public static Control CreateECamUserControlPage(ECamDataAS ecamData)
        {
            // A null cam yields no page rather than an exception, so callers must handle a null
            // Control.
            if (ecamData == null)
            {
                return null;
            }

            ViewModel_XtraUserControl_ECamEditorExAS viewModelUserControlEditor = new ViewModel_XtraUserControl_ECamEditorExAS(ecamData);

            // The view is the shared editor control; only the view-model given to SetModel makes
            // it an AS editor.
            XtraUserControl_ECamEditorCommon view = new XtraUserControl_ECamEditorCommon();
            view.SetModel(viewModelUserControlEditor);

            return view;
        }

        public static void OpenECamPropertyDialog(ECamDataAS ecamData)
        {
            ViewModel_XtraForm_ECamSettingAS viewModelForm = new ViewModel_XtraForm_ECamSettingAS(ecamData);
            XtraForm_ECamSettingAS xtraForm_ECamSetting = new XtraForm_ECamSettingAS(viewModelForm);

            // The editor is looked up before the dialog opens. It is null when the binding is
            // missing or of another type, and then the later refresh is skipped.
            var viewModelUserControlEditor = ecamData.BindingControl as ViewModel_XtraUserControl_ECamEditorExAS;
            // Cancelling or closing the form leaves the cam untouched: no undo entry, no change
            // and no notification.
            if (xtraForm_ECamSetting.ShowDialog() == DialogResult.OK)
            {
                // The undo entry is built while ecamData still holds the old settings, because
                // DoChange runs only afterwards.
                if (ecamData.UndoRedoManager.IsAllowedToAddUndo())
                {
                    ecamData.UndoRedoManager.AddUndo(
                        new CUndoCamOptionChanged(ecamData));
                }

                // DoChange writes the edited id, name and ranges into the cam and pulls control
                // points into the new slave range. The view refresh must follow it to show the new
                // values.
                viewModelForm.DoChange();
                viewModelUserControlEditor?.UpdateView?.Invoke();

                // The pattern match fails when there is no manager, no application object, or one
                // that does not implement the data-changed interface, and then no notification is
                // sent.
                if (ecamData.SuperManager?.AppImpFuncObj is ICommponentDataChangedMethod appMethod)
                {
                    appMethod?.InformApplicationDataChanged(
                            new ECamDataContentChanged(ecamData));
                }
            }
        }

        public static void OpenECamExportDialog(ECamDataAS ecamData)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "CSV File|*.csv";
            saveFileDialog.Title = ResourceGeneral.ExportFile;
            saveFileDialog.FilterIndex = 2;
            saveFileDialog.RestoreDirectory = true;

            // Only a confirmed save writes a file; WriteAllText overwrites any existing file at
            // the chosen path.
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
                    // Any failure, whether from building the export text or from writing the file,
                    // is shown to the user with its message and not rethrown.
                    DisplayTool.MessageBox(ResourceGeneral.ExportFail + "\n" + e.Message, ResourceGeneral.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        public static void OpenECamImportDialog(ECamDataAS ecamData)
        {
            // Null when no AS editor is bound, which switches both the undo handling and the
            // refresh below.
            var viewModelUserControlEditor = ecamData.BindingControl as ViewModel_XtraUserControl_ECamEditorExAS;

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

                        // An undo entry is recorded only when an editor is bound and undo is
                        // allowed; undoAdded tracks whether this call pushed it.
                        if (viewModelUserControlEditor != null && ecamData.UndoRedoManager.IsAllowedToAddUndo())
                        {
                            ecamData.UndoRedoManager.AddUndo(
                                new CUndoCamOptionChanged(ecamData));
                            undoAdded = true;
                        }

                        // The whole file is read as one string and parsed by the cam data itself.
                        // A read or parse exception jumps to the catch, skipping the refresh and
                        // the success message.
                        string result = File.ReadAllText(filePath);
                        ecamData.ImportSlavePositionData(result);

                        // Without a bound editor, the undo history is cleared after the import
                        // instead of being extended.
                        if (viewModelUserControlEditor == null)
                        {
                            ecamData.UndoRedoManager.Clear();
                        }

                        viewModelUserControlEditor?.UpdateView();

                        DisplayTool.MessageBox(ResourceGeneral.ImportSuccess, ResourceGeneral.Confirm, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    catch (Exception e)
                    {
                        // Pops the undo only when this call added one.
                        if (undoAdded)
                            ecamData.UndoRedoManager.PopLastUndo();
                        DisplayTool.MessageBox(ResourceGeneral.ImportFail + "\n" + e.Message, ResourceGeneral.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
            }
        }

        public static void RestoreFRUploadDataToView(ECamDataAS ecamData, byte[] commData)
        {
            var viewmodelUserControlEditor = ecamData.BindingControl as ViewModel_XtraUserControl_ECamEditorExAS;

            // The upload undo entry carries the editor's refresh delegate, which is null when no
            // AS editor is bound.
            if (ecamData.UndoRedoManager.IsAllowedToAddUndo())
            {
                ecamData.UndoRedoManager.AddUndo(
                    new CUndoCamUpload(
                        ecamData, viewmodelUserControlEditor?.UpdateView));
            }

            //由decoder去更新ECamData
            var decoder = new ECamDataASCommDecoder(ecamData);
            // The decoder writes the uploaded bytes straight into ecamData, so the refresh below
            // must come after it.
            decoder.RestoreFRCommunicationDataToCam(commData);

            // The cam is flagged as modified because its content was replaced by the uploaded
            // bytes.
            ecamData.SetModified(true);

            viewmodelUserControlEditor?.UpdateView();
        }

        public static void RestoreServoUploadDataToView(ECamDataAS ecamData, byte[] commData)
        {
            var viewModelUserControlEditor = ecamData.BindingControl as ViewModel_XtraUserControl_ECamEditorExAS;

            // Same undo handling as the FR path, but here the cam data restores the bytes itself
            // instead of using a decoder.
            if (ecamData.UndoRedoManager.IsAllowedToAddUndo())
            {
                ecamData.UndoRedoManager.AddUndo(
                    new CUndoCamUpload(ecamData, viewModelUserControlEditor?.UpdateView));
            }

            //先記下名稱，透過RestoreCommunicationDataToObject(CamData, commData)後會被覆蓋，復原原本的名稱，不然new的時候會出錯
            string identifierName = ecamData.IdentifierName.RString;
            //名子中可能利用id代號，所以id也必須還原
            int id = ecamData.Id.Value;

            ecamData.RestoreCommunicationDataToObject(commData);

            //還原原本的名稱與id，因為ecam就是要uripload才上來，所以不是上傳成功才改
            ecamData.IdentifierName.RString = identifierName;
            ecamData.Id.Value = id;

            ecamData.SetModified(true);

            viewModelUserControlEditor?.UpdateView();
        }
    }
}
