/*
 * Transparent diagram image that sets no width or height itself. When an image is given, it is
 * shown with a 1×1 minimum size.
 */
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using System.Drawing;

namespace Obledex.Diagram.Base.DeviceView
{
    public sealed class DiagramImage_Module : DiagramImage
    {
        #region ----- Constructor -----

        public DiagramImage_Module(Image image = null)
        {
            if (image != null)
            {
                Image = image;
                MinSize = new SizeF(1.0f, 1.0f);
            }

            this.Initialize(AutoColorDefine.FromSkin.TRANSPARENT);
        }

        #endregion
    }
}
