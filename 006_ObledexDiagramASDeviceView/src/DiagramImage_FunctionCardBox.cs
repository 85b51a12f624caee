/*
 * Diagram image with a transparent background that shows its own copy of the given bitmap, or no
 * image when the bitmap is null.
 */
using System.Drawing;
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;

namespace Obledex.Diagram.AS.DeviceView
{
    public sealed class DiagramImage_FunctionCardBox : DiagramImage
    {
        public DiagramImage_FunctionCardBox(Bitmap image)
        {
            // The bitmap is copied, so later changes to the caller's bitmap do not reach this
            // item.
            if (image != null)
            {
                Image = new Bitmap(image);
                MinSize = new SizeF(1, 1);
            }

            this.Initialize(AutoColorDefine.FromSkin.TRANSPARENT);
        }
    }
}
