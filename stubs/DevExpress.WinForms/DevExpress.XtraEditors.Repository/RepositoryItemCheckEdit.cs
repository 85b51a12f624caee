// Stand-in for DevExpress XtraEditors.Repository: the settings of a check editor.
namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemCheckEdit : RepositoryItem
    {
        string caption = string.Empty;

        public DevExpress.Utils.HorzAlignment GlyphAlignment { get; set; }
        public object DisplayValueChecked { get; set; }
        public object DisplayValueUnchecked { get; set; }

        public event System.EventHandler CheckedChanged;

        internal void RaiseCheckedChanged(object editor) => CheckedChanged?.Invoke(editor, System.EventArgs.Empty);

        public string Caption
        {
            get { return caption; }
            set { caption = value ?? string.Empty; OnPropertiesChanged(); }
        }
    }
}
