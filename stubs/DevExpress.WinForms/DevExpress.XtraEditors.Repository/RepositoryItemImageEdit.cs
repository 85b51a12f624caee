// Stand-in for DevExpress XtraEditors.Repository: the settings of an editor that drops down an image.
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemImageEdit : RepositoryItemButtonEdit
    {
        public PictureSizeMode SizeMode { get; set; }
    }
}
