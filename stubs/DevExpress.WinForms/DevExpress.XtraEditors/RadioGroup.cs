// Stand-in for DevExpress XtraEditors: a group of radio buttons, one per choice, in a plain WinForms panel;
// its edit value is the chosen item's value (one set before its item exists is kept, and chosen once the item is added).
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class RadioGroup : Panel
    {
        readonly RepositoryItemRadioGroup properties = new RepositoryItemRadioGroup();
        int selectedIndex = -1;
        object pendingValue;
        bool building;

        public RadioGroup()
        {
            properties.PropertiesChanged += (s, e) => BuildButtons();
        }

        public event EventHandler SelectedIndexChanged;
        public event EventHandler EditValueChanged;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RepositoryItemRadioGroup Properties => properties;

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                pendingValue = null;
                if (value < -1 || value >= properties.Items.Count) value = -1;
                if (selectedIndex == value) return;
                selectedIndex = value;
                ShowSelection();
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public object EditValue
        {
            get { return selectedIndex < 0 ? null : properties.Items[selectedIndex].Value; }
            set
            {
                for (int i = 0; i < properties.Items.Count; i++)
                    if (Equals(properties.Items[i].Value, value)) { SelectedIndex = i; return; }
                SelectedIndex = -1;
                pendingValue = value;
            }
        }

        public bool ReadOnly
        {
            get { return properties.ReadOnly; }
            set { properties.ReadOnly = value; }
        }

        /// <summary>One radio button per choice, stacked from the top.</summary>
        void BuildButtons()
        {
            building = true;
            SuspendLayout();
            Controls.Clear();
            if (!properties.Appearance.BackColor.IsEmpty) BackColor = properties.Appearance.BackColor;
            BorderStyle = properties.BorderStyle == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
            int y = 2;
            for (int i = 0; i < properties.Items.Count; i++)
            {
                RadioGroupItem item = properties.Items[i];
                int index = i;
                var button = new RadioButton { Text = item.Description, Enabled = item.Enabled && !properties.ReadOnly, AutoSize = true, Location = new System.Drawing.Point(4, y), Tag = item };
                button.CheckedChanged += (s, e) => { if (!building && button.Checked) SelectedIndex = index; };
                Controls.Add(button);
                y += button.PreferredSize.Height + 4;
            }
            if (selectedIndex >= properties.Items.Count) selectedIndex = -1;
            if (selectedIndex < 0 && pendingValue != null) selectedIndex = properties.Items.IndexOf(properties.Items.FirstOrDefault(item => Equals(item.Value, pendingValue)));
            ShowSelection();
            ResumeLayout();
            building = false;
        }

        void ShowSelection()
        {
            bool wasBuilding = building;
            building = true;
            for (int i = 0; i < Controls.Count; i++) ((RadioButton)Controls[i]).Checked = i == selectedIndex;
            building = wasBuilding;
        }
    }
}
