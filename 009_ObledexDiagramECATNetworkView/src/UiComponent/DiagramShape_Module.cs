/*
 * A 50 x 50 diagram shape whose content is its name. The shape defaults to a round-corner
 * rectangle unless a shape description is given. It is locked against copying, deleting, editing,
 * resizing, rotating, moving, parameter changes and connector attachment, but it stays selectable.
 * The back and text colours come from the skin once when the shape is built and again on each
 * ChangeSkin call.
 */
using Obledex.Diagram.Base.NetworkView;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using System.Drawing;

namespace Obledex.Diagram.ECAT.NetworkView.UiComponent
{
    /// <summary>
    /// 代表網路中的裝置/RTU slot
    /// </summary>
    internal sealed class DiagramShape_Module : DiagramShape, ISkinChangeable
    {
        #region Static Field
        private static readonly float WIDTH = 50f;
        private static readonly float HEIGHT = 50f;
        #endregion

        #region Fields

        private string _name;
        #endregion

        #region Constructor

        /// <summary>
        /// Initial runs first so that sizes and appearance are set before the Name setter writes
        /// the content.
        /// </summary>
        public DiagramShape_Module(string name, ShapeDescription shapeDescription = null)
        {
            this.Initial();

            this.Name = name;
            if (shapeDescription == null)
            {
                Shape = BasicShapes.RoundCornerRectangle;
            }
            else
            {
                Shape = shapeDescription;
            }
        }

        #endregion

        #region Public Property

        /// <summary>
        /// Setting Name also replaces Content. Name must not be null, because the setter calls
        /// ToString on it.
        /// </summary>
        public string Name
        {
            get => this._name;
            set
            {
                this._name = value;

                this.Content = this._name.ToString();
            }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Refreshes only the back and text colours; the border colour and the font stay as Initial
        /// set them.
        /// </summary>
        public void ChangeSkin()
        {
            this.Appearance.BackColor = AutoColorDefine.FromSkin.ECAT_MODULE_BACK_COLOR;
            this.Appearance.ForeColor = AutoColorDefine.FromSkin.ECAT_MODULE_TEXT_COLOR;
        }

        #endregion

        private void Initial()
        {
            this.Position = new PointFloat(0, 0);
            this.Width = DiagramShape_Module.WIDTH;
            this.Height = DiagramShape_Module.HEIGHT;
            this.CanCopy = false;
            this.CanDelete = false;

            this.CanEdit = false;
            this.CanResize = false;
            this.CanRotate = false;
            this.CanMove = false;
            this.CanSelect = true;

            CanChangeParameter = false;

            this.CanAttachConnectorBeginPoint = false;
            this.CanAttachConnectorEndPoint = false;

            this.Appearance.BorderSize = DiagramParameters.BORDER_SIZE;
            // A fixed border colour that does not follow the skin.
            this.Appearance.BorderColor = Color.FromArgb(35, 031, 032);

            this.Appearance.Font = new Font("Tahoma", 9, FontStyle.Bold);
            this.Appearance.BackColor = AutoColorDefine.FromSkin.ECAT_MODULE_BACK_COLOR;
            this.Appearance.ForeColor = AutoColorDefine.FromSkin.ECAT_MODULE_TEXT_COLOR;
        }
    }
}
