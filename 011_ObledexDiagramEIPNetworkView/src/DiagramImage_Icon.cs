/*
 * Diagram image that scales a bitmap to a requested height while keeping its aspect ratio, and
 * carries an error message string.
 */
using SolsaVel.Common;
using System.Drawing;

namespace Obledex.Diagram.EIP.NetworkView
{
    internal class DiagramImage_Icon : DevExpress.XtraDiagram.DiagramImage
    {
        public DiagramImage_Icon(Bitmap image = null, float height = 5)
        {
            if (image != null)
            {
                this.Height = height;
                // A 32x32 image at height 20 gives width 20; a 64x32 image gives width 40. With no
                // image, the size is left unchanged.
                this.Width = image.Width * height / image.Height;
                Image = image;
                this.MinSize = new System.Drawing.SizeF(0.1f, 0.1f);
            }

            SolsaVel.Common.Utility.UtilityView.Initialize(this, SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.TRANSPARENT);
            ErrorMessage = string.Empty;
        }

        public string ErrorMessage { get; set; }
    }
}
