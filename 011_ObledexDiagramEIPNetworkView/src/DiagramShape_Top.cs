/*
 * Shows the fixed heading text "EtherNet/IP" in a 12-point bold font and lets the skin system
 * refresh its text colour through ChangeSkin.
 */
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;

namespace Obledex.Diagram.EIP.NetworkView
{
    internal sealed class DiagramShape_Top : DiagramShape, ISkinChangeable
    {
        public DiagramShape_Top()
        {
            // Initial sets ForeColor to transparent, so the constructor must run it first and then
            // apply the skin's default text colour; reversing the order would hide the text.
            Initial();
            Appearance.Font = new System.Drawing.Font("Tahoma", 12, System.Drawing.FontStyle.Bold);
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.ForeColor = AutoColorDefine.FromSkin.TEXT_DEFAULT;
            Content = "EtherNet/IP";
        }

        /// <summary>
        /// Re-reads TEXT_DEFAULT so the heading follows the current skin; only the text colour is
        /// refreshed, and the transparent background and border stay as set.
        /// </summary>
        public void ChangeSkin()
        {
            Appearance.ForeColor = AutoColorDefine.FromSkin.TEXT_DEFAULT;
        }

        #region Private method implement

        private void Initial()
        {
            Position = new PointFloat(0, 0);
            Width = 120;
            Height = 15;
            MinWidth = 6;
            MinHeight = 12;
            CanCopy = false;
            CanDelete = false;
            CanEdit = false;
            CanResize = false;
            CanRotate = false;
            CanMove = false;
            CanSelect = false;
            CanDelete = false;
            CanAttachConnectorBeginPoint = false;
            CanAttachConnectorEndPoint = false;
            Appearance.BorderSize = DiagramParameters.BORDER_SIZE;
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.ForeColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.BorderDashPattern = new DiagramDoubleCollection(new double[] { 5 });
        }

        #endregion
    }
}
