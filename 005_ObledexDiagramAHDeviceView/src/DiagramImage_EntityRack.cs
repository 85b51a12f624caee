/*
 * Shows a fixed rack picture sized to the image's own width and height and stretched to its
 * bounds. It is locked against copying, moving, resizing, rotating and selection.
 */
using System.Drawing;
using DevExpress.XtraDiagram;
using DevExpress.Diagram.Core;
using SolsaVel.Define.Appearance;

namespace Obledex.Diagram.AH.DeviceView
{
    public sealed class DiagramImage_EntityRack : DiagramImage
    {
        public static readonly int DefaultHeight = 60;
        public static readonly int DefaultWidth = 300;
        public DiagramImage_EntityRack(Image image)
        {
            Image = image;
            OriginalImage = image;
            Height = image.Height;
            Width = image.Width;


            CanCopy = false;
            CanDelete = false;
            CanEdit = false;
            CanResize = false;
            CanRotate = false;
            CanMove = false;
            CanSelect = false;
            CanDelete = false;
            CanAttachConnectorEndPoint = false;
            CanAttachConnectorBeginPoint = false;
            StretchMode = StretchMode.Stretch;
            Appearance.BorderSize = AppearanceDefine.MODULE_BORDER_SIZE;
        }

        /// <summary>
        /// The image given at construction, kept separately so Image can be replaced while the
        /// first picture stays available.
        /// </summary>
        public Image OriginalImage { get; }
    }
}
