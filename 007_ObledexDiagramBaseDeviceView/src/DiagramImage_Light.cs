/*
 * Transparent image scaled to a fixed height, with the width following the bitmap's aspect ratio.
 * Without a bitmap, only the transparent initialization is applied.
 */
using System.Drawing;
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;

namespace Obledex.Diagram.Base.DeviceView
{
    public sealed class DiagramImage_Light : DiagramImage
    {
        #region ----- Constructor -----

        public DiagramImage_Light(Bitmap image = null, float height = 5)
        {
            if (image != null)
            {
                Height = height;
                // For example, a 20×10 bitmap at height 5 gets width 10.
                Width  = image.Width * height / image.Height;

                Image = image;
                MinSize = new SizeF(0.1f, 0.1f);
            }

            this.Initialize(AutoColorDefine.FromSkin.TRANSPARENT);
        }

        #endregion
    }
}
