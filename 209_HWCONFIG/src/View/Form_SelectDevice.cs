using System;
using System.Linq;
using System.Windows.Forms;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.DescriptionFile.Manager;

namespace HWCONFIG.View
{
    /// <summary>
    /// Lists the controllers of the description database; OK hands back the one picked.
    /// </summary>
    internal sealed class Form_SelectDevice : Form
    {
        private readonly ListBox _list = new ListBox { Dock = DockStyle.Fill, DisplayMember = nameof(ICpuProductInfo.ProductName) };

        public Form_SelectDevice()
        {
            Text = "Select Device";
            StartPosition = FormStartPosition.CenterParent;
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(_list);
            Controls.Add(new Label { Text = "Controller", Dock = DockStyle.Top });
            Controls.Add(ok);
            AcceptButton = ok;
            _list.DataSource = DiaReader.GetStandaloneDeviceProductCatalogs().Where(x => x != null).ToList();
            _list.DoubleClick += (s, e) => { if (PickedDevice != null) { DialogResult = DialogResult.OK; } };
            FormClosing += (s, e) => { if (DialogResult == DialogResult.OK && PickedDevice == null) e.Cancel = true; };
        }

        public ICpuProductInfo PickedDevice
        {
            get { return _list.SelectedItem as ICpuProductInfo; }
            set { _list.SelectedItem = value; }
        }
    }
}
