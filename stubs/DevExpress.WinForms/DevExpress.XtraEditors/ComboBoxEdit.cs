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

        ListBoxDrawItemEventHandler drawItem;
        ToolTip superTipToolTip;
        DevExpress.Utils.SuperToolTip superTip;

        /// <summary>Paints one entry of the list; what the handler leaves unhandled is painted plainly.</summary>
        public new event ListBoxDrawItemEventHandler DrawItem
        {
            add { drawItem += value; DrawMode = DrawMode.OwnerDrawFixed; }
            remove { drawItem -= value; if (drawItem == null) DrawMode = DrawMode.Normal; }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (drawItem == null || e.Index < 0) { base.OnDrawItem(e); return; }
            var appearance = new DevExpress.Utils.AppearanceObject { Font = e.Font };
            var args = new ListBoxDrawItemEventArgs(new DevExpress.Utils.Drawing.GraphicsCache(e.Graphics), appearance, e.Bounds, Items[e.Index], e.State);
            drawItem(this, args);
            if (!args.Handled)
            {
                e.DrawBackground();
                TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font, e.Bounds, e.ForeColor, TextFormatFlags.Left);
            }
        }

        /// <summary>The tooltip shown over the editor.</summary>
        public DevExpress.Utils.SuperToolTip SuperTip
        {
            get { return superTip; }
            set
            {
                superTip = value;
                if (superTipToolTip == null) superTipToolTip = new ToolTip();
                superTipToolTip.SetToolTip(this, value?.ToString());
            }
        }

        protected virtual RepositoryItemComboBox CreateRepositoryItem() => DevExpress.XtraEditors.Registrator.EditorRegistrationInfo.Default.CreateRepositoryItem(EditorTypeName) as RepositoryItemComboBox ?? new RepositoryItemComboBox();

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
            int index = value == null ? -1 : Items.IndexOf(value);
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
            DoShowPopup();
        }

        /// <summary>Opens the list window; a subclass may wrap or skip it.</summary>
        protected virtual void DoShowPopup()
        {
            if (IsPopupOpen) return;
            popup = new DevExpress.XtraEditors.Popup.ComboBoxPopupListBoxForm(this);
            popup.FormClosed += (s, e) => { popup.Dispose(); popup = null; };
            popup.Show(FindForm());
            Popup?.Invoke(this, EventArgs.Empty);
            OnPopupShown();
        }

        protected virtual void OnPopupShown()
        {
        }

        public void ClosePopup() => DoClosePopup(PopupCloseMode.Normal);

        protected virtual void DoClosePopup(PopupCloseMode closeMode) => popup?.Close();

        /// <summary>Takes the value chosen in the popup when it is accepted.</summary>
        protected virtual void UpdateEditValueOnClose(PopupCloseMode closeMode, bool acceptValue, object newValue, object oldValue)
        {
            if (acceptValue) EditValue = newValue;
        }

        /// <summary>Shows the current items in the open popup.</summary>
        public void RefreshPopup()
        {
            if (!IsPopupOpen) return;
            popup.Close();
            DoShowPopup();
        }

        public DevExpress.XtraEditors.Popup.ComboBoxPopupListBoxForm GetPopupEditForm() => popup as DevExpress.XtraEditors.Popup.ComboBoxPopupListBoxForm;

        public virtual bool EditorContainsFocus => ContainsFocus;

        public virtual string EditorTypeName => "ComboBoxEdit";

        protected virtual bool AllowAutoSearchSelectionLength => true;

        protected virtual bool AllowSelectAllOnPopupClose => true;

        protected virtual bool AllowSelectOnPopupSelectedIndexChanged => true;

        /// <summary>Moves the selection by delta items (mouse wheel, arrow keys).</summary>
        protected virtual void ScrollValue(int delta, bool cycle)
        {
            if (Items.Count == 0) return;
            int index = SelectedIndex + delta;
            if (cycle) index = ((index % Items.Count) + Items.Count) % Items.Count;
            SelectedIndex = Math.Max(0, Math.Min(Items.Count - 1, index));
        }

        /// <summary>The index of the first item from startIndex that starts with the text, or -1.</summary>
        protected virtual int FindItem(string text, bool autoComplete, int startIndex)
        {
            return FindString(text, startIndex - 1);
        }

        protected virtual void OnEditorKeyDown(KeyEventArgs e)
        {
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            OnEditorKeyDown(e);
        }

        public bool IsPopupOpen => popup != null;

        /// <summary>The native list is replaced by the editor's own popup window.</summary>
        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            BeginInvoke((Action)(() => { DroppedDown = false; ShowPopup(); }));
        }
    }
}
