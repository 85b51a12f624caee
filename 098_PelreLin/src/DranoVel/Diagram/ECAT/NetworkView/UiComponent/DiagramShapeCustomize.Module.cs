/*
 * Draws a square module box that can be selected but is otherwise locked, with its Name as the
 * text and its fill and text colors taken from the skin palette. The constructor applies size,
 * locks and colors, then sets Name, which writes Content, and finally chooses the outline shape.
 * ChangeSkin re-reads the same two skin colors that Initial sets, so a restyle only changes the
 * fill and the text color.
 */
using System.Drawing;
using DevExpress.XtraDiagram;
using DevExpress.Utils;
using DevExpress.Diagram.Core;
using SolsaVel.Common.Utility;
using SolsaVel.Common.CustomUI.Appearance;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
    internal sealed class DiagramShape_Module : DiagramShape, ISkinChangeable
    {
        private static readonly float WIDTH = 50;
        private static readonly float HEIGHT = 50;
        private string _name;
        /// <summary>
        /// A null shapeDescription falls back to a round-corner rectangle. A null name makes the
        /// Name setter throw, because it calls ToString on the stored value.
        /// </summary>
        public DiagramShape_Module(string name, ShapeDescription shapeDescription = null)
        {
            Initial();
            Name = name;
            if (shapeDescription == null) Shape = BasicShapes.RoundCornerRectangle;
            else Shape = shapeDescription;
        }
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                Content = _name.ToString();
            }
        }
        public void ChangeSkin()        // Module
        {
            Appearance.BackColor = AutoColorDefine.FromSkin.ECAT_MODULE_BACK_COLOR;
            Appearance.ForeColor = AutoColorDefine.FromSkin.ECAT_MODULE_TEXT_COLOR;
        }

        private void Initial()
        {
            Position = new PointFloat(0, 0);
            Width = WIDTH;
            Height = HEIGHT;
            CanCopy = false;
            CanDelete = false;
            CanEdit = false;
            CanResize = false;
            CanRotate = false;
            CanMove = false;
            CanSelect = true;
            CanChangeParameter = false;
            CanAttachConnectorBeginPoint = false;
            CanAttachConnectorEndPoint = false;
            Appearance.BorderSize = DiagramParameters.BORDER_SIZE;
            Appearance.BorderColor = Color.FromArgb(35, 31, 32);
            Appearance.Font = new Font("Tahoma", 9, FontStyle.Bold);
            Appearance.BackColor = AutoColorDefine.FromSkin.ECAT_MODULE_BACK_COLOR;
            Appearance.ForeColor = AutoColorDefine.FromSkin.ECAT_MODULE_TEXT_COLOR;
        }
    }
}
