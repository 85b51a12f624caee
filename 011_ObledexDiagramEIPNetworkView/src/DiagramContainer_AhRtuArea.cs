/*
 * Builds and sizes the rack area of an AH node in a network diagram. The constructor resolves the
 * node's AH operator from the shell, `Redraw` adds one rack container per rack id (a master-rack
 * container for the main-module rack, a plain one otherwise), and `Alignment` then stacks those
 * racks top to bottom in rack-index order. It also sizes the area to fit them. Both methods use
 * `_nodeOperatorAH`, so it is only set when the base constructor stored a non-null shell.
 */
namespace Obledex.Diagram.EIP.NetworkView
{
    using System;
    using System.Linq;
    using Obledex.Diagram.AH.DeviceView;
    using SolsaVel.Network.Operator;
    using SolsaVel.Network.Structure;

    /// <summary>
    /// The diagram container AH node area.
    /// </summary>
    internal sealed class DiagramContainer_AhRtuArea : DiagramContainer_RtuArea
    {
        /// <summary>
        /// The node operator.
        /// </summary>
        private readonly NodeOperatorAH _nodeOperatorAH;

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagramContainer_AhRtuArea"/> class.
        /// </summary>
        /// <param name="nodeInfoShell">The Node Info.</param>
        /// <param name="nodeId">The node id.</param>
        public DiagramContainer_AhRtuArea(NodeInfoShell nodeInfoShell, Guid nodeId)
            : base(nodeInfoShell, nodeId)
        {
            if (_nodeInfoShell != null)
            {
                _nodeOperatorAH = Shared.Operator.GetNodeOperatorAH(_nodeInfoShell);
            }
        }

        /// <summary>
        /// Redraws this instance.
        /// </summary>
        public override void Redraw()
        {
            // Each rack id yields exactly one child container, and the operator decides whether it
            // becomes the master-rack subtype.
            foreach (var rackId in _nodeOperatorAH.GetAllRackId())
            {
                DiagramContainer_EntityRack _diagramContainer_Rack;
                if (_nodeOperatorAH.IsMainModuleRack(rackId))
                {
                    _diagramContainer_Rack = new DiagramContainer_MasterEntityRack(_nodeInfoShell, _nodeId, rackId, _showInformation);
                }
                else
                {
                    _diagramContainer_Rack = new DiagramContainer_EntityRack(_nodeInfoShell, _nodeId, rackId, _showInformation);
                }

                Items.Add(_diagramContainer_Rack);
            }

            // Alignment is called after all racks are added so positions and the area size reflect
            // the complete rack set.
            this.Alignment();
        }

        /// <summary>
        /// Alignments this instance.
        /// </summary>
        public override void Alignment()
        {
            // Racks are ordered by their operator rack index, not by insertion order, so vertical
            // order follows the node's rack numbering.
            var rackContainerList = Items
                .OfType<DiagramContainer_EntityRack>()
                .OrderBy(x => _nodeOperatorAH.GetRackIndexByRackId(x.RackId))
                .ToList();

            float max_width = 0;
            for (int i = 0; i < rackContainerList.Count(); i++)
            {
                // The first rack keeps its current Y and each later rack starts where the previous
                // one ends, e.g. heights 50 and 70 with the first at Y 0 put the second at Y 50.
                if (i > 0)
                {
                    rackContainerList[i].Y = rackContainerList[i - 1].Y + rackContainerList[i - 1].Height;
                }

                if (rackContainerList[i].Width > max_width)
                {
                    max_width = rackContainerList[i].Width;
                }
            }

            // Height is the bottom of the last rack plus padding on both sides, so the 50/70
            // example gives 120 + 2 × PADDING_SIZE; with no rack containers, `Last` throws
            // `InvalidOperationException`.
            Height = rackContainerList.Last().Y + rackContainerList.Last().Height + (2 * DiagramParameters.PADDING_SIZE);
            Width = max_width + (2 * DiagramParameters.PADDING_SIZE);
        }
    }
}
