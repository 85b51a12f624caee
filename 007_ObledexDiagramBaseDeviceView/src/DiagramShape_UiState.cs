/*
 * Green rounded-rectangle badge at (10,10) showing the connection state. DeviceViewBase adds,
 * replaces or removes it as the UI state changes. The state is fixed at construction, so showing a
 * different state needs a new shape.
 */
using System.Drawing;
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Language;

namespace Obledex.Diagram.Base.DeviceView
{
    internal sealed class DiagramShape_UiState : DiagramShape
    {
        #region ----- Constructor -----

        public DiagramShape_UiState(UiState state) : base(DevExpress.Diagram.Core.BasicShapes.RoundedRectangle)
        {
            UiState = state;
            Initialize();
        }

        #endregion

        #region ----- Public Method -----

        public UiState UiState { get; }

        #endregion

        #region ----- Private Method -----

        private void Initialize()
        {
            Position = new DevExpress.Utils.PointFloat(0f, 0f);
            X = 10;
            Y = 10;
            // Only Connected and Connecting_ExternalSoftware get a size, localized text and a bold
            // font. Any other state gets no content and keeps the shape's default size.
            switch (UiState)
            {
                case UiState.Connected:
                    Width = 60;
                    Height = 25;
                    Content = UserInterface.OnlineDisplay;
                    Appearance.Font = new System.Drawing.Font("Segoe UI", 10, FontStyle.Bold);
                    break;
                case UiState.Connecting_ExternalSoftware:
                    Width = 110;
                    Height = 22;
                    Content = UserInterface.ExternalSoftwareDisplay;
                    Appearance.Font = new System.Drawing.Font("Segoe UI", 7, FontStyle.Bold);
                    break;
            }

            // Minimum sizes stop the rounded rectangle from collapsing below 6 by 12.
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

            // Background and text colors are fixed rather than taken from the skin, so the badge
            // looks the same in every theme.
            Appearance.BackColor = Color.Green;
            Appearance.ForeColor = Color.FromArgb(240, 240, 240);
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
        }

        #endregion
    }
}
