// Stand-in for DevExpress XtraEditors.Repository: the settings of a check editor.
namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemCheckEdit : RepositoryItem
    {
        string caption = string.Empty;

        public DevExpress.Utils.HorzAlignment GlyphAlignment { get; set; }

        public string Caption
        {
            get { return caption; }
            set { caption = value ?? string.Empty; OnPropertiesChanged(); }
        }
    }
}
