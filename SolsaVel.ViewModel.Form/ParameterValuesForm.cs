using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DeviceBase;

namespace SolsaVel.ViewModel
{
    /// <summary>
    /// The dialog behind a parameter's button: one row for each parameter value that the setting
    /// spans (its name and its value as hexadecimal text). OK writes every changed value back
    /// through SetValue; a value that the parameter refuses keeps the dialog open.
    /// </summary>
    internal abstract class ParameterValuesForm : MyRestoreXtraForm
    {
        private readonly List<(IDdfParameterValue Value, TextBox Box)> _rows = new List<(IDdfParameterValue, TextBox)>();

        protected ParameterValuesForm(params IDdfParameterValue[] values)
        {
            Text = values.FirstOrDefault(x => x != null)?.Parameter?.Name ?? string.Empty;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            var table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(8) };
            foreach (var value in values.Where(x => x != null))
            {
                var box = new TextBox { Text = value.Value, Width = 200 };
                table.Controls.Add(new Label { Text = value.Parameter?.Name ?? ("Param-" + value.Param_N), AutoSize = true, Anchor = AnchorStyles.Left });
                table.Controls.Add(box);
                _rows.Add((value, box));
            }

            var ok = new Button { Text = "OK" };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            ok.Click += (sender, e) => Apply();
            table.Controls.Add(ok);
            table.Controls.Add(cancel);
            Controls.Add(table);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// Writes the changed values back and closes with OK, or names the first refused value.
        /// </summary>
        protected virtual void Apply()
        {
            foreach (var (value, box) in _rows)
            {
                if (box.Text != value.Value && !value.SetValue(box.Text))
                {
                    MyRestrictMessageBox.ShowDialog(string.Format("{0}: {1}", value.Parameter?.Name, box.Text));
                    return;
                }
            }
            DialogResult = DialogResult.OK;
        }
    }
}
