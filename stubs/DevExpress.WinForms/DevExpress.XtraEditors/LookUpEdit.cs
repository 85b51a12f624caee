// Stand-in for DevExpress XtraEditors: a lookup editor, a WinForms combo box bound to a list (or the items of another sequence); its edit value is the chosen row's value field.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public partial class LookUpEdit : ComboBox
    {
        readonly EditValueStore store = new EditValueStore();
        readonly RepositoryItemLookUpEdit properties = new RepositoryItemLookUpEdit();
        bool binding;

        public LookUpEdit()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            properties.PropertiesChanged += (s, e) => Bind();
        }

        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RepositoryItemLookUpEdit Properties => properties;

        public object StyleController { get; set; }
        public object MenuManager { get; set; }
        public bool ShowToolTips { get; set; } = true;

        public object EditValue
        {
            get { return store.Value; }
            set { store.Set(this, properties, value, EditValueChanging, EditValueChanged, ShowValue); }
        }

        public int ItemIndex
        {
            get { return SelectedIndex; }
            set { SelectedIndex = value; }
        }

        /// <summary>Binds the list again and shows the edit value in it; the edit value stays as it was.</summary>
        void Bind()
        {
            binding = true;
            try
            {
                DisplayMember = properties.DisplayMember;
                ValueMember = properties.ValueMember;
                // A list as it is; another sequence (a query) as the list of its items.
                DataSource = properties.DataSource is System.Collections.IEnumerable items && !(items is System.Collections.IList) && !(items is IListSource)
                    ? System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<object>(items)) : properties.DataSource;
                Enabled = !properties.ReadOnly;
                ShowValue(EditValue);
            }
            finally
            {
                binding = false;
            }
        }

        void ShowValue(object value)
        {
            if (DataSource == null) return;
            if (value == null) SelectedIndex = -1;
            else if (ValueMember.Length > 0) SelectedValue = value;
            else SelectedIndex = Items.IndexOf(value);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (!binding && !store.Updating && DataSource != null)
                EditValue = SelectedIndex < 0 ? null : (ValueMember.Length > 0 ? SelectedValue : SelectedItem);
            base.OnSelectedIndexChanged(e);
        }
    }
}
