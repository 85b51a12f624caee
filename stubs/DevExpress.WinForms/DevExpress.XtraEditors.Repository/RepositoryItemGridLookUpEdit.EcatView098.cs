// Stand-in for DevExpress XtraEditors.Repository: a lookup editor whose drop-down list is a grid view; the stand-in keeps the settings of the lookup editor and the popup's size and view.
using System.Drawing;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemGridLookUpEdit : RepositoryItemLookUpEdit
    {
        public Size PopupFormSize { get; set; }
        public GridView PopupView { get; set; }
    }
}

namespace DevExpress.XtraEditors
{
    public enum PopupWidthMode { Default, ContentWidth, UseEditorWidth }
}
