using System.Windows.Forms;
using DevExpress.XtraEditors;
using SolsaVel.Language;
using SolsaVel.Network.Structure;

namespace Obledex.Diagram.Base.DeviceView
{
    /// <summary>
    /// The remark of a station: a text that the user keeps with the node in the project. OK takes
    /// the edited text, Cancel leaves the remark as it was.
    /// </summary>
    public sealed class Form_Remark : XtraForm
    {
        public Form_Remark(NodeInfoShell nodeInfoShell)
        {
            var node = (NodeInfoBase)nodeInfoShell;
            Text = UserInterface.Remark;
            StartPosition = FormStartPosition.CenterParent;
            Width = 400;
            Height = 260;

            var memoEdit = new MemoEdit { Dock = DockStyle.Fill, Text = node.Remark ?? string.Empty };
            var buttonOk = new SimpleButton { Text = Common.OK, DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var buttonCancel = new SimpleButton { Text = Common.Cancel, DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttonPanel = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttonPanel.Controls.Add(buttonOk);
            buttonPanel.Controls.Add(buttonCancel);
            Controls.Add(memoEdit);
            Controls.Add(buttonPanel);
            CancelButton = buttonCancel;

            FormClosing += (s, e) =>
            {
                if (DialogResult == DialogResult.OK)
                    node.Remark = memoEdit.Text;
            };
        }
    }
}
