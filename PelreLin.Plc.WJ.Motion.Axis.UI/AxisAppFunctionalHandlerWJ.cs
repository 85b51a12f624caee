using System;
using System.IO;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI;
using PelreLin.Plc.WJ.Motion.Axis.Model;

namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// What the application asks of a WJ axis: its parameter page, and the import and export of
    /// its settings as an axis binary file.
    /// </summary>
    public static class AxisAppFunctionalHandlerWJ
    {
        public static System.Windows.Forms.Control CreateAxisUserControlPage(AxisSettingWJ group)
        {
            if (group == null)
                return null;
            // The view model registers itself as the axis's BindingControl before the page binds it.
            var page = new XtraUserControl_AxisParameterPage_WJ();
            page.SetModel(new ViewModel_XtraUserControl_AxisParameterPage_WJ(group));
            return page;
        }

        public static void OpenAxisImportDialog(AxisSettingWJ group)
        {
            try
            {
                using (var openFileDialog = new System.Windows.Forms.OpenFileDialog())
                {
                    openFileDialog.Filter = "Axis Binary File(*.axisbin)|*.axisbin";
                    openFileDialog.RestoreDirectory = true;
                    if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        return;
                    group.Import(File.ReadAllBytes(openFileDialog.FileName));
                    group.SetModified(true);
                    group.ReloadBindingView();
                    DisplayTool.MessageBox(ResourceGeneral.ImportSuccess, ResourceGeneral.Confirm,
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                }
            }
            catch (Exception ex)
            {
                DisplayTool.MessageBox(ex.Message, ResourceGeneral.Warning,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        public static void OpenAxisExportDialog(AxisSettingWJ group)
        {
            using (var saveFileDialog = new System.Windows.Forms.SaveFileDialog())
            {
                saveFileDialog.Filter = "Axis Binary File|*.axisbin";
                saveFileDialog.Title = ResourceGeneral.ExportFile;
                saveFileDialog.RestoreDirectory = true;
                if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return;
                try
                {
                    File.WriteAllBytes(saveFileDialog.FileName, group.Export());
                    DisplayTool.MessageBox(ResourceGeneral.ExportSuccess, ResourceGeneral.Confirm,
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                }
                catch (Exception ex)
                {
                    DisplayTool.MessageBox(ex.Message, ResourceGeneral.Warning,
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                }
            }
        }
    }
}
