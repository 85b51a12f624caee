/*
 * Makes a transparent diagram icon whose width is scaled to a requested height, keeping the
 * bitmap's aspect ratio. A 20×10 bitmap at the default height of 5 gets width 10; with no bitmap,
 * no size or image is set.
 */
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using DevExpress.XtraDiagram;
using System.Drawing;

namespace Obledex.Diagram.AH.DeviceView
{
    internal class DiagramImage_Icon : DiagramImage
    {
        public DiagramImage_Icon(Bitmap image = null, float height = 5)
        {
            if (image != null)
            {
                Height = height;
                Width = image.Width * height / image.Height;
                Image = image;
                MinSize = new SizeF(0.1f, 0.1f);
            }

            this.Initialize(AutoColorDefine.FromSkin.TRANSPARENT);

            ErrorMessage = string.Empty;
        }
        public string ErrorMessage { get; set; }
    }
}
