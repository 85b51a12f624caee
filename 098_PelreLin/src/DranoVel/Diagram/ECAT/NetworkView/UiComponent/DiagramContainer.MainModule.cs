// Adapted from 009 (./UiComponent/DiagramContainer.MainModule.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using System.Linq;
using DevExpress.Diagram.Core;
using DevExpress.XtraDiagram;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
    /// <summary>
    /// Main-module block whose width depends on its role: a master widens to fit its text, an RTU
    /// gets a custom shape, and any other module stays at the container width.
    /// </summary>
    internal sealed class DiagramContainer_MainModule : DiagramContainer_Module
    {
        private static readonly int HEIGHT = 50;
        private static readonly int WIDTH = 50;

        private bool _isAnyRtu;
        private bool _isMaster;

        private DiagramShape_HotConnectGroup _diagramShapeGroup;

        public DiagramContainer_MainModule(string stationAddressId, System.Guid nodeId,
            System.Guid moduleId, bool isAnyRtu = false, bool isMaster = false, float fontSize = 9f)
            : base(stationAddressId, nodeId, moduleId)
        {
            _isAnyRtu = isAnyRtu;
            _isMaster = isMaster;

            Initial();

            // Initial must run before this line, because it sets the Height the module shape
            // copies.
            _moduleShape.Height = Height;
            _moduleShape.Appearance.Font = new System.Drawing.Font("Tahoma", fontSize, System.Drawing.FontStyle.Bold);

            if (_isMaster)
            {
                // 只有Master要比較寬
                _moduleShape.Width = System.Windows.Forms.TextRenderer.MeasureText(_moduleShape.Content, _moduleShape.Appearance.Font).Width + DiagramParameters.PADDING_SIZE;

                // The container only grows, never shrinks, so a short master name still fills the
                // 50-unit minimum.
                if (_moduleShape.Width > WIDTH)
                {
                    this.Width = _moduleShape.Width;
                }
                else
                {
                    _moduleShape.Width = Width;
                }

                _moduleShape.CanSelect = false;
            }
            else if (_isAnyRtu)
            {
                // The stencil and shape names must match those registered with the diagram
                // toolbox.
                _moduleShape.Shape = DiagramToolboxRegistrator.GetStencil("CustomShapes").GetShape("ShapeRtuMainModule");
                
                _moduleShape.Width = WIDTH;
            }
            else
            {
                _moduleShape.CanSelect = false;
                _moduleShape.Width = Width;
            }
        }

        public void SetUpHotConnectGroupShape(bool isSolid)
        {
            // Any existing badge is removed first, so calling this again replaces the badge
            // instead of stacking a second one.
            if (_diagramShapeGroup != null)
            {
                if (Items.OfType<DiagramShape_HotConnectGroup>().Any())
                {
                    Items.Remove(_diagramShapeGroup);
                }
            }

            _diagramShapeGroup = new DiagramShape_HotConnectGroup(isSolid);
            Items.Add(_diagramShapeGroup);

            // The badge is pinned three units in from the top-left corner.
            _diagramShapeGroup.X = 3;
            _diagramShapeGroup.Y = 3;
        }
        
        public void RemoveHotConnectGroupShape()
        {
            if (_diagramShapeGroup != null)
            {
                if (Items.OfType<DiagramShape_HotConnectGroup>().Any())
                {
                    Items.Remove(_diagramShapeGroup);
                }

                // The field is cleared so that a later SetUpHotConnectGroupShape call starts
                // fresh.
                _diagramShapeGroup = null;
            }
        }

        private void Initial()
        {
            Padding = new System.Windows.Forms.Padding(0);
            Width = WIDTH;
            Height = HEIGHT;
            CanResize = false;
            Appearance.BackColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.TRANSPARENT;
            CanAddItems = false;
            CanEdit = false;
            CanMove = false;
            CanSelect = false;
            ItemsCanSelect = false;
            ItemsCanMove = false;
            Appearance.BorderSize = 0;
            Appearance.BorderColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.TRANSPARENT;
            CanAttachConnectorEndPoint = false;
            CanAttachConnectorBeginPoint = false;
            CanDelete = false;
            ClipItemsToBounds = false;
        }
    }
}
