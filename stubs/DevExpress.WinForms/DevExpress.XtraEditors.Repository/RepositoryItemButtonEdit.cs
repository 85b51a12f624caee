// Stand-in for DevExpress XtraEditors.Repository: the settings of an editor with buttons.
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
    public partial class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        TextEditStyles textEditStyle;

        /// <summary>An editor starts with one button, which its callers take as Buttons[0].</summary>
        public RepositoryItemButtonEdit()
        {
            Buttons.Add(Buttons.Default);
        }

        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();

        public TextEditStyles TextEditStyle
        {
            get { return textEditStyle; }
            set { textEditStyle = value; OnPropertiesChanged(); }
        }

        public DevExpress.XtraEditors.Controls.BorderStyles ButtonsStyle { get; set; }
    }
}
