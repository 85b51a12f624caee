// Stand-in for DevExpress XtraEditors.Controls: the notice an editor gives before it shows its context menu.
using System;
using DevExpress.Utils.Menu;

namespace DevExpress.XtraEditors.Controls
{
    public class BeforeShowMenuEventArgs : EventArgs
    {
        public BeforeShowMenuEventArgs(DXPopupMenu menu)
        {
            Menu = menu;
        }

        public DXPopupMenu Menu { get; }

        public bool RestoreMenu { get; set; }
    }

    public delegate void BeforeShowMenuEventHandler(object sender, BeforeShowMenuEventArgs e);

    public class ImageListBoxItemImageOptions
    {
        public System.Drawing.Image Image { get; set; }
    }

    public class EditorButtonImageOptions
    {
        public System.Drawing.Image Image { get; set; }
    }
}
