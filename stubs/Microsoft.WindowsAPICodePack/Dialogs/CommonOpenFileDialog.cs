// Stand-in for the Windows API Code Pack: the open dialog (file or folder), shown with the WinForms dialogs.
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None,
        Ok,
        Cancel
    }

    public class CommonOpenFileDialog
    {
        public bool IsFolderPicker { get; set; }

        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            string selected = null;
            if (IsFolderPicker)
            {
                using (var dialog = new FolderBrowserDialog())
                {
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        selected = dialog.SelectedPath;
                    }
                }
            }
            else
            {
                using (var dialog = new OpenFileDialog())
                {
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        selected = dialog.FileName;
                    }
                }
            }
            if (selected == null)
            {
                return CommonFileDialogResult.Cancel;
            }
            FileName = selected;
            return CommonFileDialogResult.Ok;
        }
    }
}
