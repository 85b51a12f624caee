// Stand-in for DevExpress XtraEditors: a combo box whose items carry a description, a value and an image index;
// its edit value is the chosen item's value.
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Controls
{
    public class ImageComboBoxItem
    {
        public ImageComboBoxItem(string description, object value, int imageIndex)
        {
            Description = description;
            Value = value;
            ImageIndex = imageIndex;
        }

        public string Description { get; set; }
        public object Value { get; set; }
        public int ImageIndex { get; set; }
        public override string ToString() => Description;
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemImageComboBox : RepositoryItemComboBox
    {
        public object SmallImages { get; set; }
        public override string EditorTypeName => "ImageComboBoxEdit";
    }
}

namespace DevExpress.XtraEditors
{
    public class ImageComboBoxEdit : ComboBoxEdit
    {
        protected override RepositoryItemComboBox CreateRepositoryItem() => new RepositoryItemImageComboBox();

        public new RepositoryItemImageComboBox Properties => (RepositoryItemImageComboBox)base.Properties;

        public new object EditValue
        {
            get { var item = base.EditValue as ImageComboBoxItem; return item != null ? item.Value : base.EditValue; }
            set
            {
                foreach (var o in base.Properties.Items)
                    if (o is ImageComboBoxItem item && Equals(item.Value, value)) { base.EditValue = item; return; }
                base.EditValue = value;
            }
        }
    }
}
