using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;

namespace Obledex.Diagram.Shared.Forms.ActionDialog
{
    /// <summary>
    /// Modal progress window that works through the active sub-items one after the other: the
    /// item's name and progress are shown, Cancel stops the item running and skips the rest.
    /// With autoClose the window closes itself when done, else Cancel turns into Close.
    /// </summary>
    public class Form_Processing : XtraForm
    {
        private readonly IList<TaskSubItem> _items;
        private readonly bool _autoClose;
        private readonly LabelControl _labelItem;
        private readonly ProgressBar _progressBar;
        private readonly SimpleButton _buttonCancel;
        private bool _finished;
        private bool _canceled;

        public Form_Processing(IList<TaskSubItem> items, bool autoClose)
        {
            _items = items;
            _autoClose = autoClose;

            Text = SolsaVel.Language.Common.Information;
            Width = 420;
            Height = 150;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ControlBox = false;

            _labelItem = new LabelControl { Dock = DockStyle.Top, Height = 30 };
            _progressBar = new ProgressBar { Dock = DockStyle.Top, Height = 24, Minimum = 0, Maximum = 100 };
            _buttonCancel = new SimpleButton { Dock = DockStyle.Bottom, Text = SolsaVel.Language.Common.Cancel };
            _buttonCancel.Click += ButtonCancel_Click;
            Controls.Add(_buttonCancel);
            Controls.Add(_progressBar);
            Controls.Add(_labelItem);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The end comes back to the window's own thread by the window (Mono's synchronization context, through which an
            // await comes back, posts to the thread that made the process's first control).
            Task.Run(() => RunAll()).ContinueWith(run => BeginInvoke(new Action(() =>
            {
                run.GetAwaiter().GetResult();
                _finished = true;
                if (_autoClose)
                {
                    Close();
                    return;
                }
                _buttonCancel.Text = SolsaVel.Language.Common.Close;
            })));
        }

        /// <summary>
        /// Runs every active sub-item in order until one is cancelled.
        /// </summary>
        public void RunAll()
        {
            foreach (var item in _items.Where(x => x.IsActive).ToList())
            {
                if (_canceled)
                {
                    break;
                }
                item.Reset();
                ShowItem(item);
                item.PropertyChanged += Item_PropertyChanged;
                try
                {
                    item.Run();
                }
                finally
                {
                    item.PropertyChanged -= Item_PropertyChanged;
                }
            }
        }

        private void Item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(TaskSubItem.Progress))
            {
                ShowItem((TaskSubItem)sender);
            }
        }

        private void ShowItem(TaskSubItem item)
        {
            if (!IsHandleCreated)
            {
                return;
            }
            BeginInvoke((Action)(() =>
            {
                _labelItem.Text = item.Name;
                _progressBar.Value = Math.Max(0, Math.Min(100, item.Progress));
            }));
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            if (_finished)
            {
                Close();
                return;
            }
            _canceled = true;
            foreach (var item in _items)
            {
                item.Cancel();
            }
        }
    }
}
