// Stand-in for DevExpress XtraEditors: a check editor, a plain WinForms check box; its edit value is Checked.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public partial class CheckEdit : CheckBox
    {
        readonly EditValueStore store = new EditValueStore();
        readonly RepositoryItemCheckEdit properties = new RepositoryItemCheckEdit();

        public CheckEdit()
        {
            AutoSize = true;
            properties.PropertiesChanged += (s, e) =>
            {
                Text = properties.Caption;
                AutoCheck = !properties.ReadOnly;
            };
            store.Set(this, properties, false, null, null, v => { });
        }

        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RepositoryItemCheckEdit Properties => properties;

        public object StyleController { get; set; }

        public object EditValue
        {
            get { return store.Value; }
            set { store.Set(this, properties, value, EditValueChanging, EditValueChanged, v => Checked = v is bool && (bool)v); }
        }

        public bool ReadOnly
        {
            get { return properties.ReadOnly; }
            set { properties.ReadOnly = value; }
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            if (Checked && properties.RadioGroupIndex >= 0 && Parent != null)
                foreach (Control sibling in Parent.Controls)
                    if (sibling != this && sibling is CheckEdit other && other.Properties.RadioGroupIndex == properties.RadioGroupIndex)
                        other.Checked = false;
            if (!store.Updating) EditValue = Checked;
            base.OnCheckedChanged(e);
            properties.RaiseCheckedChanged(this);
        }
    }
}
