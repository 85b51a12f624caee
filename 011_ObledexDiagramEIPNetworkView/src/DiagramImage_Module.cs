/*
 * Shows a module image whose opacity can be changed and later reset, keeping a private copy of the
 * image it was built with.
 */
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility;
using DevExpress.XtraDiagram;
using System.Drawing;

namespace Obledex.Diagram.EIP.NetworkView
{
    public sealed class DiagramImage_Module : DiagramImage
    {
        #region Readonly Filed
        private readonly Image _orginImage;
        #endregion

        #region Constructor
        public DiagramImage_Module(Image image = null)
        {
            if (image != null)
            {
                Image = image;
                // This copy is what OpacityAdjust(0) restores from.
                _orginImage = new Bitmap(image);
                MinSize = new SizeF(1, 1);
            }

            this.Initialize(AutoColorDefine.FromSkin.TRANSPARENT);
        }
        #endregion Constructor

        #region Public Method
        /// <summary>
        /// Zero rebuilds Image from the kept copy; any other value transforms the current Image, so
        /// successive non-zero calls stack.
        /// </summary>
        public void OpacityAdjust(float percent)
        {
            if (percent == 0)
            {
                Image = new Bitmap(_orginImage);
            }
            else
            {
                Image = (Image as Bitmap).TransparentImage(percent);
            }
        }
        #endregion

    }
}
