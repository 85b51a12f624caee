/*
 * Transparent rectangle marking a physical port. It carries node, rack, module and port
 * identifiers so a selected port can be traced back to its place in the device. Unlike the label
 * and image shapes, it can be selected. It draws a 1-unit border in the skin's port border color,
 * and its size comes from the caller.
 */
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility.Extension;
using DevExpress.Utils;
using System;

namespace Obledex.Diagram.Base.DeviceView
{
    public sealed class DiagramShape_Port : DiagramShape
    {
        #region ----- Constructor -----

        /// <summary>
        /// Initial runs first, so the caller's width, height and identifiers are applied after the
        /// defaults. functionCardPhysicalPortId is null when omitted.
        /// </summary>
        public DiagramShape_Port(float width, float height, Guid nodeId, Guid rackId, Guid moduleId, int? portId, int? functionCardPhysicalPortId = null)
        {
            Initial();

            Width =  width;
            Height = height;

            NodeId                        = nodeId;
            ModuleId                      = moduleId;
            RackId                        = rackId;
            PortId                        = portId;
            FunctionCardPhysicalPortId    = functionCardPhysicalPortId;
        }

        #endregion

        #region ----- Public Method -----

        public Guid NodeId { get; set; }

        public Guid ModuleId { get; set; }

        public Guid RackId { get; set; }

        public int? PortId { get; set; }

        public int? FunctionCardPhysicalPortId { get; set; }
        #endregion

        #region ----- Private Method -----

        private void Initial()
        {
            Position = new DevExpress.Utils.PointFloat(0, 0);

            CanCopy = false;
            CanDelete = false;
            CanEdit = false;
            CanResize = false;
            CanRotate = false;
            CanMove = false;
            CanSelect = true;
            CanDelete = false;
            CanAttachConnectorBeginPoint = false;
            CanAttachConnectorEndPoint = false;
            Appearance.BorderSize = 1;

            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.ForeColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.BorderColor = AutoColorDefine.FromSkin.PHYSICAL_PORT_BORDER;
        }

        #endregion
    }
}
