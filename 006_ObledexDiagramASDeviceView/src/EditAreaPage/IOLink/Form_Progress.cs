using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;

namespace Obledex.Diagram.AS.DeviceView.EditAreaPage.IOLink
{
    /// <summary>
    /// A progress dialog that runs FormShownTask off the UI thread once shown and closes when it ends;
    /// Cancel sets IsTaskCanceled, which the task reads.
    /// </summary>
    public class Form_Progress : DevExpress.XtraEditors.XtraForm
    {
        private readonly Label _label = new Label { Dock = DockStyle.Top, Height = 24 };
        private readonly ProgressBar _progressBar = new ProgressBar { Dock = DockStyle.Top };
        private readonly Button _cancel = new Button { Dock = DockStyle.Bottom, Text = "Cancel" };

        public Form_Progress()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(360, 90);
            Controls.Add(_cancel);
            Controls.Add(_progressBar);
            Controls.Add(_label);
            _cancel.Click += (s, e) => IsTaskCanceled.Value = true;
            Shown += async (s, e) =>
            {
                await Task.Run(() => FormShownTask());
                if (DialogResult == DialogResult.None) DialogResult = DialogResult.OK;
                Close();
            };
        }

        public ReferenceBool IsTaskCanceled { get; } = new ReferenceBool(false);

        public virtual void FormShownTask() { }

        public void SetDescription(string description) => this.SafeInvoke(() => _label.Text = description);

        public void UpdateProgressBar(int percentage) => this.SafeInvoke(() => _progressBar.Value = Math.Max(0, Math.Min(100, percentage)));
    }
}
