// Adapted from 009 (./EditAreaPage/PdoMapping/Forms/Form_PdoSetting.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using System.Linq;
using System.Windows.Forms;
using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DranoVel.Network.EtherCAT.Pdo;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.PdoMapping.Forms
{
    /// <summary>
    /// Edits the entries of a PDO on a clone: entries are added through the add-entry dialog and
    /// removed from the list; the caller takes PdoInfoClone over only when the dialog returns OK.
    /// </summary>
    public class Form_PdoSetting : Form
    {
        private readonly NodeInfo_ECAT_DeviceBase _device;
        private readonly ListBox _entries = new ListBox { Dock = DockStyle.Fill };

        public Form_PdoSetting(PdoSettingMode mode, NodeInfo_ECAT_DeviceBase device, PdoInfo pdoInfo)
        {
            Mode = mode;
            _device = device;
            PdoInfoClone = pdoInfo.DeepClone();
            Text = pdoInfo.Name;
            StartPosition = FormStartPosition.CenterParent;
            Width = 420;
            Height = 360;

            var add = new Button { Text = "Add" };
            var remove = new Button { Text = "Remove" };
            var ok = new Button { Text = SolsaVel.Language.Common.OK, DialogResult = DialogResult.OK };
            var cancel = new Button { Text = SolsaVel.Language.Common.Cancel, DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { cancel, ok, remove, add });
            Controls.Add(_entries);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;

            add.Click += (s, e) =>
            {
                using (var form = new Form_AddPdoEntry(_device, PdoInfoClone))
                {
                    if (form.ShowDialog(this) == DialogResult.OK && form.NewEntry != null)
                        PdoInfoClone.AddEntry(form.NewEntry);
                }
                Fill();
            };
            remove.Click += (s, e) =>
            {
                if (_entries.SelectedItem is PdoEntryInfo entry)
                    PdoInfoClone.RemoveEntry(entry);
                Fill();
            };
            Fill();
        }

        public PdoSettingMode Mode { get; }

        public PdoInfo PdoInfoClone { get; }

        private void Fill()
        {
            _entries.Items.Clear();
            _entries.Items.AddRange(PdoInfoClone.PdoEntries.Cast<object>().ToArray());
        }
    }
}
