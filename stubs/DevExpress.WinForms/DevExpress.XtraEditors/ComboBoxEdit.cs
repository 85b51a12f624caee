// Stand-in for DevExpress XtraEditors: a combo box editor, a plain WinForms combo box; its edit value is the chosen item or the typed text.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class ComboBoxEdit : ComboBox, DevExpress.Utils.Win.IPopupControl
    {
        DevExpress.XtraEditors.Popup.PopupListBoxForm popup;
        internal readonly EditValueStore store = new EditValueStore();
        readonly RepositoryItemComboBox properties;

        public ComboBoxEdit()
        {
            properties = CreateRepositoryItem();
            properties.PropertiesChanged += (s, e) => OnPropertiesChanged();
            properties.Items.Changed += (s, e) => SyncItems();
        }

        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;
        public event EventHandler Popup;

        protected virtual RepositoryItemComboBox CreateRepositoryItem() => new RepositoryItemComboBox();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RepositoryItemComboBox Properties => properties;

        public object StyleController { get; set; }
        public object MenuManager { get; set; }

        public object EditValue
        {
            get { return store.Value; }
            set { store.Set(this, properties, value, EditValueChanging, EditValueChanged, ShowValue); }
        }

        public bool ReadOnly
        {
            get { return properties.ReadOnly; }
            set { properties.ReadOnly = value; }
        }

        void ShowValue(object value)
        {
            int index = Items.IndexOf(value);
            if (index >= 0) SelectedIndex = index;
            else
            {
                SelectedIndex = -1;
                Text = value == null ? string.Empty : Convert.ToString(value);
            }
        }

        void SyncItems()
        {
            BeginUpdate();
            Items.Clear();
            foreach (object item in properties.Items) Items.Add(item);
            EndUpdate();
            if (!store.Updating) ShowValue(EditValue);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (!store.Updating && SelectedIndex >= 0) EditValue = SelectedItem;
            base.OnSelectedIndexChanged(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (!store.Updating && SelectedIndex < 0 && DropDownStyle == ComboBoxStyle.DropDown) EditValue = Text;
            base.OnTextChanged(e);
        }

        protected virtual void OnPropertiesChanged()
        {
            DropDownStyle = properties.TextEditStyle == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
            Enabled = !properties.ReadOnly;
        }

        public Form PopupWindow => popup;

        /// <summary>Opens the editor's own list window below it and raises Popup.</summary>
        public void ShowPopup()
        {
            if (IsPopupOpen || properties.ReadOnly) return;
            popup = new DevExpress.XtraEditors.Popup.PopupListBoxForm(this);
            popup.FormClosed += (s, e) => { popup.Dispose(); popup = null; };
            popup.Show(FindForm());
            Popup?.Invoke(this, EventArgs.Empty);
        }

        public void ClosePopup() => popup?.Close();

        public bool IsPopupOpen => popup != null;

        /// <summary>The native list is replaced by the editor's own popup window.</summary>
        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            BeginInvoke((Action)(() => { DroppedDown = false; ShowPopup(); }));
        }
    }
}
