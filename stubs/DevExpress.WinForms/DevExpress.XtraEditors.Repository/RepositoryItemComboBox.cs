// Stand-in for DevExpress XtraEditors.Repository: the settings and the item list of a combo box editor.
using System.Collections.ObjectModel;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemComboBox : RepositoryItemButtonEdit
    {
        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
        /// <summary>How the drop-down items look while the editor is disabled.</summary>
        public DevExpress.Utils.AppearanceObject AppearanceItemDisabled { get; } = new DevExpress.Utils.AppearanceObject();
        public DevExpress.XtraEditors.Controls.ShowDropDown ShowDropDown { get; set; } = DevExpress.XtraEditors.Controls.ShowDropDown.SingleClick;

        public bool AutoComplete { get; set; } = true;
        public bool ImmediatePopup { get; set; }
        public bool CaseSensitiveSearch { get; set; }
        public bool HotTrackItems { get; set; } = true;
        public int DropDownRows { get; set; } = 7;
        public DevExpress.Utils.AppearanceObject AppearanceDropDown { get; } = new DevExpress.Utils.AppearanceObject();

        /// <summary>The name under which the editor class is registered (see Registrator.EditorRegistrationInfo).</summary>
        public virtual string EditorTypeName => "ComboBoxEdit";

        public virtual string GetDisplayText(DevExpress.Utils.FormatInfo format, object editValue) => editValue == null ? string.Empty : editValue.ToString();

        public void BeginUpdate() => Items.BeginUpdate();

        public void EndUpdate() => Items.EndUpdate();
    }

    /// <summary>The items of a combo box; inside BeginUpdate/EndUpdate the editor refreshes once at the end.</summary>
    public class ComboBoxItemCollection : Collection<object>
    {
        int lockCount;

        internal event System.EventHandler Changed;

        public void BeginUpdate() => lockCount++;

        public void AddRange(System.Collections.ICollection items)
        {
            BeginUpdate();
            foreach (object item in items)
                Add(item);
            EndUpdate();
        }

        public void EndUpdate()
        {
            if (lockCount > 0 && --lockCount == 0) OnChanged();
        }

        public void AddRange(object[] items)
        {
            BeginUpdate();
            foreach (object item in items) Add(item);
            EndUpdate();
        }

        protected override void InsertItem(int index, object item) { base.InsertItem(index, item); OnChanged(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); OnChanged(); }
        protected override void SetItem(int index, object item) { base.SetItem(index, item); OnChanged(); }
        protected override void ClearItems() { base.ClearItems(); OnChanged(); }

        void OnChanged()
        {
            if (lockCount == 0) Changed?.Invoke(this, System.EventArgs.Empty);
        }
    }
}
