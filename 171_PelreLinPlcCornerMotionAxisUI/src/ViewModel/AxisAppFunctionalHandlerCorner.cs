/*
 * Builds the settings page for a single corner axis and moves axis settings to and from .axisbin
 * files. A page is made by wrapping the axis model in a view model and handing that to a new user
 * control. Import and export pass the whole file as one byte array through the model's byte
 * methods, then reload the bound view. Exceptions raised while files are handled are shown in a
 * warning message box instead of being thrown.
 */
namespace PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel {
    using PelreLin.Plc.Corner.Motion.Axis.Model;
    using System;
    using System.IO;
    using System.Windows.Forms;
    using PelreLin.Component.Common.UI;
    using PelreLin.Plc.Corner.Motion.Axis.UI.UserControl;
    using static PelreLin.Component.Common.MultiLangMsg.ResourceGeneral;

    public static class AxisAppFunctionalHandlerCorner {

        /// <summary>
        /// Returns null when no axis is given. Otherwise it chains GetAxisSettingViewModel and
        /// ReloadAxisSettingControl, so each call yields a fresh control bound to a fresh view
        /// model.
        /// </summary>
        public static Control CreateAxisUserControlPage(AxisSettingCorner group) {
            if (null == group)
                return null;
            var vmAxis = GetAxisSettingViewModel(group);
            var control = ReloadAxisSettingControl(vmAxis);
            return control;
        }

        /// <summary>
        /// Always builds a new control instead of reusing one, and the caller is left to place it
        /// in the UI.
        /// </summary>
        public static Control ReloadAxisSettingControl(ViewModelBase vmodel) {
            var groupControl = new XtraUserControl_AxisSettingCorner();
            groupControl.SetModel(vmodel);
            return groupControl;
        }

        public static ViewModelBase GetAxisSettingViewModel(AxisSettingCorner group) {
            return new ViewModel_XtraUserControl_AxisSettingCorner(group);
        }

        /// <summary>
        /// Overwrites the given axis's settings in place with the contents of the chosen file, and
        /// nothing changes if the dialog is cancelled. After Import the axis is flagged as modified
        /// and its view is reloaded so the page shows the imported values. If reading the file or
        /// Import throws, those steps are skipped and the message is shown instead.
        /// </summary>
        public static void OpenAxisImportDialog(AxisSettingCorner group) {
            var axisPage = group.BindingControl;
            try {
                using (OpenFileDialog dlgOpen = new OpenFileDialog()) {
                    dlgOpen.Filter = "Axis Binary File|*.axisbin";
                    dlgOpen.RestoreDirectory = true;
                    if (dlgOpen.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                        var file = dlgOpen.FileName;
                        byte[] bytes = File.ReadAllBytes(file);
                        group.Import(bytes);
                        group.SetModified(true);
                        group.ReloadBindingView();
                        DisplayTool.MessageBox(ImportSuccess, Confirm, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
            }
            catch (Exception ex) {
                DisplayTool.MessageBox(ex.Message, Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Goes on only when the axis's BindingControl is the corner view model; otherwise it
        /// returns before any dialog opens. Cancelling the dialog also returns without writing.
        /// </summary>
        public static void OpenAxisExportDialog(AxisSettingCorner group) {
            var vmAxis = group.BindingControl as ViewModel_XtraUserControl_AxisSettingCorner;
            if (null == vmAxis)
                return;
            SaveFileDialog dlgSave = new SaveFileDialog();
            dlgSave.Filter = "Axis Binary File|*.axisbin";
            dlgSave.Title = ExportFile;
            dlgSave.FilterIndex = 2;
            dlgSave.RestoreDirectory = true;
            if (dlgSave.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;
            try {
                var file = dlgSave.FileName;
                var path = Path.GetFullPath(file);
                byte[] bytes = group.Export();
                // FileMode.Create replaces any existing file with the same name, so the file ends
                // up holding exactly the exported bytes.
                using (FileStream fs = new FileStream(file, FileMode.Create, FileAccess.Write)) {
                    //將Byte陣列內容寫入檔案
                    fs.Write(bytes, 0, bytes.Length);
                }
                group.ReloadBindingView();
                DisplayTool.MessageBox(ExportSuccess, Confirm, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex) {
                DisplayTool.MessageBox(ex.Message, Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

        }

        /// <summary>
        /// Unlike OpenAxisImportDialog, this adds the file's settings as a new axis made by the
        /// manager rather than overwriting an existing one. A null manager is reported through the
        /// same warning box as any other failure.
        /// </summary>
        public static void ImportExistAxisSettingFile(AxisPoolManagerCorner manager) {
            try {
                if (null == manager)
                    throw new Exception("There is no AxisPoolManager!");

                using (OpenFileDialog dlgOpen = new OpenFileDialog()) {
                    dlgOpen.Filter = "Axis Binary File|*.axisbin";
                    dlgOpen.RestoreDirectory = true;
                    if (dlgOpen.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                        var file = dlgOpen.FileName;
                        byte[] bytes = File.ReadAllBytes(file);
                        var axis = manager.CreateAxis() as AxisSettingCorner;
                        // The new axis is filled from the bytes before AddNewAxis registers it
                        // with the manager.
                        axis.ImportByNew(bytes);
                        manager.GetAxes();
                        manager.AddNewAxis(axis);
                        axis.SetModified(true);
                        axis.ReloadBindingView();
                        DisplayTool.MessageBox(ImportSuccess, Confirm, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
            }
            catch (Exception ex) {
                DisplayTool.MessageBox(ex.Message, Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

        }

    }
}
