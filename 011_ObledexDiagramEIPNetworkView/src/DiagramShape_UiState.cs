/*
 * Draws a fixed, non-interactive green rounded rectangle with the localized online-display text
 * from UserInterface in near-white bold Segoe UI.
 */
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Language;
using System.Drawing;

namespace Obledex.Diagram.EIP.NetworkView
{
    internal sealed class DiagramShape_UiState : DiagramShape
    {
        /// <summary>
        /// Uses the library's rounded-rectangle shape instead of the default shape.
        /// </summary>
        public DiagramShape_UiState()
            : base(BasicShapes.RoundedRectangle)
        {
            Initialize();
            Content = UserInterface.OnlineDisplay;
        }

        #region Private method implement

        private void Initialize()
        {
            // Position is reset first, then X and Y override it: the badge sits 2 units right of
            // the reserved top-left area and 65 down, sized 80 by 30.
            Position = new PointFloat(0, 0);
            X = DiagramParameters.DIAGRAM_LEFT_TOP_RESERVE_SPACE + 2;
            Y = 65;
            Width = 80;
            Height = 30;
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
            Appearance.Font = new Font("Segoe UI", 12, FontStyle.Bold);
            Appearance.BackColor = Color.Green;
            Appearance.ForeColor = Color.FromArgb(240, 240, 240);
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
        }

        #endregion
    }
}
