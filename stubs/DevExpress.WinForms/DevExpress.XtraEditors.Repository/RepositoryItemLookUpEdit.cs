// Stand-in for DevExpress XtraEditors.Repository: the settings of a lookup editor: the list it picks from, the shown and the stored field.
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
    public partial class RepositoryItemLookUpEdit : RepositoryItemButtonEdit
    {
        object dataSource;
        string displayMember = string.Empty;
        string valueMember = string.Empty;

        public ShowDropDown ShowDropDown { get; set; } = ShowDropDown.SingleClick;
        public bool ShowFooter { get; set; } = true;
        public bool ShowHeader { get; set; } = true;
        public SearchMode SearchMode { get; set; }
        public PopupFilterMode PopupFilterMode { get; set; }
        public DefaultBoolean AllowNullInput { get; set; } = DefaultBoolean.Default;
        public DefaultBoolean AllowHtmlDraw { get; set; } = DefaultBoolean.Default;
        public DefaultBoolean AllowDropDownWhenReadOnly { get; set; } = DefaultBoolean.Default;
        public DefaultBoolean AcceptEditorTextAsNewValue { get; set; } = DefaultBoolean.Default;
        public string AccessibleName { get; set; }
        public string AccessibleDescription { get; set; }

        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; OnPropertiesChanged(); }
        }

        public string DisplayMember
        {
            get { return displayMember; }
            set { displayMember = value ?? string.Empty; OnPropertiesChanged(); }
        }

        public string ValueMember
        {
            get { return valueMember; }
            set { valueMember = value ?? string.Empty; OnPropertiesChanged(); }
        }
    }
}
