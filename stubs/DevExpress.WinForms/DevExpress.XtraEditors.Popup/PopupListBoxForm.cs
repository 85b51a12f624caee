// Stand-in for DevExpress XtraEditors.Popup: the drop-down window of a combo box editor, listing its items.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Popup
{
    public class PopupListBox : ListBox
    {
        public PopupListBox(ComboBoxEdit ownerEdit)
        {
            OwnerEdit = ownerEdit;
        }

        public ComboBoxEdit OwnerEdit { get; }
    }

    public class PopupListBoxForm : Form
    {
        public PopupListBoxForm(ComboBoxEdit ownerEdit)
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            ListBox = new PopupListBox(ownerEdit) { Dock = DockStyle.Fill, IntegralHeight = false };
            foreach (object item in ownerEdit.Properties.Items) ListBox.Items.Add(item);
            ListBox.SelectedIndex = ownerEdit.SelectedIndex;
            ListBox.MouseClick += (s, e) => Choose(ownerEdit);
            ListBox.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter) Choose(ownerEdit);
                else if (e.KeyCode == Keys.Escape) Close();
            };
            Deactivate += (s, e) => Close();
            Controls.Add(ListBox);
            Point below = ownerEdit.PointToScreen(new Point(0, ownerEdit.Height));
            Bounds = new Rectangle(below, new Size(ownerEdit.Width, Math.Min(8, Math.Max(1, ListBox.Items.Count)) * ListBox.ItemHeight + 4));
        }

        public PopupListBox ListBox { get; }

        void Choose(ComboBoxEdit ownerEdit)
        {
            if (ListBox.SelectedIndex >= 0) ownerEdit.SelectedIndex = ListBox.SelectedIndex;
            Close();
        }
    }
}
