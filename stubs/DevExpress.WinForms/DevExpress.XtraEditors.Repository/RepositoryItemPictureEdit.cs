// Stand-in for DevExpress XtraEditors.Repository: the settings of a picture editor.
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
    public partial class RepositoryItemPictureEdit : RepositoryItem
    {
        public PictureSizeMode SizeMode { get; set; }
        public string NullText { get; set; } = string.Empty;
        public DevExpress.XtraEditors.Controls.BorderStyles BorderStyle { get; set; }
        public bool ShowMenu { get; set; } = true;
        public CameraMenuItemVisibility ShowCameraMenuItem { get; set; }
    }
}
