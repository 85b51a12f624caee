// Stand-in for DevExpress XtraEditors: message box arguments, shown by the WinForms message box (which has no "do not show again" box, so it is never ticked).
using System;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class XtraMessageBoxArgs
    {
        public string Caption { get; set; }
        public string Text { get; set; }
        public DialogResult[] Buttons { get; set; }
        public int DefaultButtonIndex { get; set; }
        public string DoNotShowAgainCheckBoxText { get; set; }
        public bool DoNotShowAgainCheckBoxVisible { get; set; }
        public event EventHandler<XtraMessageBoxLoadArgs> Load;
        public event EventHandler<XtraMessageBoxClosedArgs> Closed;

        internal void RaiseLoad(XtraMessageBoxLoadArgs e) => Load?.Invoke(this, e);
        internal void RaiseClosed(XtraMessageBoxClosedArgs e) => Closed?.Invoke(this, e);
    }

    public class XtraMessageBoxLoadArgs : EventArgs
    {
        /// <summary>False: the box is not shown and Show returns DialogResult.</summary>
        public bool Visible { get; set; } = true;
        public DialogResult DialogResult { get; set; }
    }

    public class XtraMessageBoxClosedArgs : EventArgs
    {
        /// <summary>True while the box is to be shown again next time ("do not show again" unticked).</summary>
        public bool Visible { get; set; } = true;
        public DialogResult DialogResult { get; set; }
    }

    public static partial class XtraMessageBox
    {
        public static DialogResult Show(XtraMessageBoxArgs args)
        {
            var load = new XtraMessageBoxLoadArgs();
            args.RaiseLoad(load);
            if (!load.Visible) return load.DialogResult;
            var b = args.Buttons ?? new[] { DialogResult.OK };
            MessageBoxButtons buttons =
                b.Contains(DialogResult.Yes) ? (b.Contains(DialogResult.Cancel) ? MessageBoxButtons.YesNoCancel : MessageBoxButtons.YesNo)
                : b.Contains(DialogResult.Retry) ? MessageBoxButtons.RetryCancel
                : b.Contains(DialogResult.Cancel) ? MessageBoxButtons.OKCancel : MessageBoxButtons.OK;
            var defaultButton = args.DefaultButtonIndex == 1 ? MessageBoxDefaultButton.Button2 : args.DefaultButtonIndex == 2 ? MessageBoxDefaultButton.Button3 : MessageBoxDefaultButton.Button1;
            var result = MessageBox.Show(args.Text, args.Caption, buttons, MessageBoxIcon.None, defaultButton);
            args.RaiseClosed(new XtraMessageBoxClosedArgs { DialogResult = result });
            return result;
        }
    }
}
