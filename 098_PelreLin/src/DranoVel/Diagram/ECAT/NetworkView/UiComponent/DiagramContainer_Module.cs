// Adapted from 009 (./UiComponent/DiagramContainer_Module.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using PelreLin.DranoVel.Network.EtherCAT;
using System;
using System.Linq;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
    /// <summary>
    /// Container holding one module shape of a station, with ids and module details for lookups.
    /// </summary>
    internal class DiagramContainer_Module : DiagramContainer, ISkinChangeable
    {
        private static readonly int HEIGHT = 50;
        private static readonly int WIDTH = 25;
        protected DiagramShape_Module _moduleShape;
        private Module _rtuModuleInfo;

        public DiagramContainer_Module(string moduleName, Guid nodeId, Guid moduleId)
        {
            // Initial runs first so the container size is set before the module shape copies it.
            Initial();

            NodeId = nodeId;
            ModuleId = moduleId;
            // The plain form has no module info, so ModuleName, ModuleDesc and ModuleImage are
            // null, and ModuleIdent throws.
            ModuleIndex = 0;
            _moduleShape = new DiagramShape_Module(moduleName, null);
            _moduleShape.Height = this.Height;
            _moduleShape.Width = this.Width;
            Items.Add(_moduleShape);
        }

        /// <summary>
        /// The last module of a remote I/O station uses a custom end shape; the others are plain
        /// rectangles.
        /// </summary>
        public DiagramContainer_Module(string moduleName, Guid nodeId, Guid moduleId, bool isEndRtu, Module moduleInfo, uint rtuModuleIndex)
        {
            Initial();

            NodeId = nodeId;
            ModuleId = moduleId;
            _rtuModuleInfo = moduleInfo;
            ModuleIndex = rtuModuleIndex;

            if (isEndRtu)
            {
                _moduleShape = new DiagramShape_Module(moduleName, DiagramToolboxRegistrator.GetStencil("CustomShapes").GetShape("ShapeRtuLastModule"));
            }
            else
            {
                _moduleShape = new DiagramShape_Module(moduleName, BasicShapes.Rectangle);
            }
            // Height and width are swapped and the shape turned 90 degrees, so a 25 by 50 shape
            // stands upright in the 25 by 50 container. The offsets -13 and 12.5 are about half
            // the 25 px difference between the sides, so the turned shape lands on the container
            // bounds.
            _moduleShape.Height = this.Width;
            _moduleShape.Width = this.Height;
            _moduleShape.Angle = 90;
            _moduleShape.X = -13f;
            _moduleShape.Y = 12.5f;
            Items.Add(_moduleShape);
        }

        public Guid NodeId { get; }
        public Guid ModuleId { get; }
        public uint ModuleIndex { get; private set; }
        public string ModuleName => _rtuModuleInfo?.Name;
        public string ModuleDesc => _rtuModuleInfo?.Description;
        public System.Drawing.Image ModuleImage => _rtuModuleInfo?.Image;

        public uint ModuleIdent => _rtuModuleInfo.Ident;

        /// <summary>
        /// The station address is written into the shape's Name, not its displayed text.
        /// </summary>
        public void SetModuleStationAddress(string stationAddress)
        {
            _moduleShape.Name = stationAddress;
        }

        public void ChangeSkin()
        {
            // Passes the skin change to each child shape that supports it.
            foreach (var item in Items.OfType<ISkinChangeable>())
            {
                item.ChangeSkin();
            }
        }

        public DiagramShape GetDiagramShape()
        {
            return _moduleShape;
        }

        private void Initial()
        {
            this.Padding = new System.Windows.Forms.Padding(0);
            this.Width = WIDTH;
            this.Height = HEIGHT;
            this.CanResize = false;
            this.Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            this.CanAddItems = false;
            this.CanEdit = false;
            this.CanMove = false;
            this.CanSelect = false;
            this.ItemsCanSelect = false;
            this.ItemsCanMove = false;
            this.Appearance.BorderSize = 2;
            this.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            this.CanAttachConnectorEndPoint = false;
            this.CanAttachConnectorBeginPoint = false;
            this.CanDelete = false;
            // The turned shape reaches outside the container's own bounds, so clipping is off.
            this.ClipItemsToBounds = false;
        }
    }
}
