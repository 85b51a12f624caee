/*
 * Fixed, non-interactive text shape in the 7pt menu font, with a transparent background and border
 * and the skin's default text color. Border size comes from the module border definition, so a
 * label uses the same box metrics as module shapes.
 */
using System.Drawing;
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Appearance;

namespace Obledex.Diagram.Base.DeviceView
{
    public sealed class DiagramShape_Label : DiagramShape, ISkinChangeable
    {
        #region ----- Constructor -----

        public DiagramShape_Label()
        {
            Position = new DevExpress.Utils.PointFloat(0f, 0f);

            CanCopy = false;
            CanDelete = false;
            CanEdit = false;
            CanResize = false;
            CanRotate = false;
            CanMove = false;
            CanSelect = false;
            CanAttachConnectorEndPoint = false;
            CanAttachConnectorBeginPoint = false;       

            Appearance.Font = new Font(DeviceViewBase.GetFontFamilyForDrawing(), 7f);
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.ForeColor = AutoColorDefine.FromSkin.TEXT_DEFAULT;
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;

            Appearance.BorderSize = AppearanceDefine.MODULE_BORDER_SIZE;
        }

        #endregion

        #region ----- ISkinChangeable -----

        /// <summary>
        /// Only the text color follows the skin. Background and border keep their transparent
        /// values.
        /// </summary>
        public void ChangeSkin()
        {
            Appearance.ForeColor = AutoColorDefine.FromSkin.TEXT_DEFAULT;
        }
        #endregion
    }
}
