// Stand-in for DevExpress XtraEditors: the settings of a color editor and of the color dialog it opens.
using System;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemColorPickEdit : RepositoryItemButtonEdit
    {
        public ColorDialogType ColorDialogType { get; set; }
        public bool ShowWebColors { get; set; } = true;
        public bool ShowSystemColors { get; set; } = true;
        public bool ShowMoreColorsButton { get; set; }
        public bool ShowAutomaticButton { get; set; }
        public ColorDialogOptions ColorDialogOptions { get; } = new ColorDialogOptions();

        /// <summary>Raised before the color dialog opens, with the dialog form to adjust.</summary>
        public event EventHandler<ColorPickDialogShowingEventArgs> ColorPickDialogShowing;
    }
}
