/*
 * Entry points that tie a DVP axis settings group to its user interface. CreateAxisUserControlPage
 * builds the axis-setting view model, which registers itself on the group, and wraps it in a new
 * settings control. The import and export routines run file dialogs. They move raw bytes or text
 * lines between disk and the group's Import, ImportCSV and Export methods. Failures are shown to
 * the user as warning boxes instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Plc.DVP.Motion.Axis.Model;
using PelreLin.Plc.DVP.Motion.Axis.UI.UserControl;

namespace PelreLin.Plc.DVP.Motion.Axis.UI.ViewModel
{
    public static class AxisAppFunctionalHandlerDVP
    {
        /// <summary>
        /// 建立軸參數使用者畫面頁面
        /// </summary>
        /// <param name="group">設備對應之軸參數群組物件</param>
        /// <returns>軸參數顯示介面(XtraUserControl)</returns>
        public static System.Windows.Forms.Control CreateAxisUserControlPage(AxisSettingDVP group)
        {
            // A null group gives a null control rather than an empty page.
            if (group == null)
                return null;

            // Building the view model sets group.BindingControl to it, and OpenAxisExportDialog
            // later checks that link.
            return ReloadAxisSettingControl(GetAxisSettingViewModel(group));
        }

        /// <summary>
        /// Each call returns a new control; callers that reload must discard the old one
        /// themselves.
        /// </summary>
        public static System.Windows.Forms.Control ReloadAxisSettingControl(ViewModelBase vmodel)
        {
            var xucAxis = new XtraUserControl_AxisSettingDVP();
            xucAxis.SetModel(vmodel);
            return xucAxis;
        }

        public static ViewModelBase GetAxisSettingViewModel(AxisSettingDVP group)
        {
            return new ViewModel_XtraUserControl_AxisSettingDVP(group);
        }

        public static void OpenAxisImportDialog(AxisSettingDVP group)
        {
            var control = group.BindingControl;
            try
            {
                using (System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog())
                {
                    openFileDialog.Filter = "Axis Binary File(*.axisbin)|*.axisbin";
                    openFileDialog.RestoreDirectory = true;

                    if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        var filename = openFileDialog.FileName;
                        var extension = Path.GetExtension(filename);
                        // ToLower makes the match case-insensitive, so "Axis.AXISBIN" gives
                        // ".axisbin" and takes the binary branch.
                        if (extension.ToLower().Equals(".axisbin"))
                        {
                            byte[] binaryData = System.IO.File.ReadAllBytes(filename);
                            group.Import(binaryData);
                        }
                        else if (extension.ToLower().Equals(".csv"))
                        {
                            // Every line is read in the system default encoding and passed to
                            // ImportCSV as a list of strings.
                            List<string> data = System.IO.File.ReadLines(filename, System.Text.Encoding.Default).ToList();
                            group.ImportCSV(data);
                        }
                            // Runs for any file chosen with OK, after either branch. It marks the
                            // group modified and redraws its bound view from the new values before
                            // reporting success.
                            group.SetModified(true);
                        group.ReloadBindingView();
                        DisplayTool.MessageBox(ResourceGeneral.ImportSuccess, ResourceGeneral.Confirm,
                            System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from reading or importing are shown as a warning and not rethrown.
                DisplayTool.MessageBox(ex.Message, ResourceGeneral.Warning,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        public static void OpenAxisExportDialog(AxisSettingDVP group)
        {
            // Export goes ahead only while the group's BindingControl is an axis-setting view
            // model. That link exists from that view model's constructor until its DisposeEvent
            // clears it; otherwise the call does nothing, with no message.
            if (group.BindingControl is ViewModel_XtraUserControl_AxisSettingDVP)
            {
                System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                saveFileDialog.Filter = "Axis Binary File|*.axisbin";
                saveFileDialog.Title = ResourceGeneral.ExportFile;
                saveFileDialog.FilterIndex = 0x2;
                saveFileDialog.RestoreDirectory = true;
                // Cancelling returns before Export is called, so nothing is written.
                if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return;

                try
                {
                    string saveFileName = saveFileDialog.FileName;
                    string path = System.IO.Path.GetFullPath(saveFileName);
                    byte[] buffer = group.Export();
                    // FileMode.Create truncates an existing file before the exported bytes are
                    // written.
                    using (FileStream stream = new FileStream(saveFileName, FileMode.Create, FileAccess.Write))
                    {
                        stream.Write(buffer, 0, buffer.Length);
                    }
                    DisplayTool.MessageBox(ResourceGeneral.ExportSuccess, ResourceGeneral.Confirm,
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                }
                catch (Exception ex)
                {
                    // Failures in Export or the file write end up here as a warning box.
                    DisplayTool.MessageBox(ex.Message, ResourceGeneral.Warning,
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                }
            }
        }
    }
}
