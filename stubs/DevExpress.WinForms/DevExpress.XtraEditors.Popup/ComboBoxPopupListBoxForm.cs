// Stand-in for DevExpress XtraEditors.Popup: the popup of a combo box editor, whose selected row can be set.
namespace DevExpress.XtraEditors.Popup
{
    public class ComboBoxPopupListBoxForm : PopupListBoxForm
    {
        public ComboBoxPopupListBoxForm(ComboBoxEdit ownerEdit)
            : base(ownerEdit)
        {
            Properties = ownerEdit.Properties;
        }

        public DevExpress.XtraEditors.Repository.RepositoryItemComboBox Properties { get; }

        public int SelectedItemIndex
        {
            get { return ListBox.SelectedIndex; }
            set { ListBox.SelectedIndex = value; }
        }
    }
}
