/*
 * A node container that holds one non-fixed header shape and sizes itself to that shape plus
 * padding on every side. The constructor applies fixed defaults, creates the header from the hc id
 * and the node info, adds it as the container's item, and resizes. ChangeHcId later passes a new
 * id on to the header and records it.
 */
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Network.EtherCAT;
using DevExpress.XtraDiagram;
using System.Windows.Forms;

namespace Obledex.Diagram.ECAT.NetworkView.UiComponent
{
    class DiagramContainer_Node_NonFixedHcHeader : DiagramContainer_Node, ISkinChangeable
    {
        /// <summary>
        /// The starting size of 300 by 85 holds only until Alignment replaces it with a size based
        /// on the header.
        /// </summary>
        private static readonly int HEIGHT = 85;
        private static readonly int WIDTH = 300;
        uint _hcId;
        public DiagramShape_NonFixHcHeader HCDiagramShape { get; private set; }
        #region --Public Function--
        public DiagramContainer_Node_NonFixedHcHeader(
            NodeInfo_ECAT_Base nodeInfo,
            uint hcId
            ) : base(nodeInfo, false)
        {
            Initial();

            // The header must exist before AddContainer, which adds it to Items and measures it.
            if (HCDiagramShape == null)
            {
                HCDiagramShape = new DiagramShape_NonFixHcHeader(hcId, _nodeInfo);
            }

            AddContainer();
            Alignment();
            _hcId = hcId;
        }
        public void ChangeHcId(uint changedHcId)
        {
            HCDiagramShape.ChangeReId(changedHcId);

            _hcId = changedHcId;
        }

        public override void Alignment()
        {
            // Example: with a padding size p, a header 200 wide gives a container 200 + 2p wide,
            // which matches the Padding set in Initial.
            Height = HCDiagramShape.Height +  DiagramParameters.PADDING_SIZE*2;
            Width = HCDiagramShape.Width +  DiagramParameters.PADDING_SIZE*2;
        }

        protected override void AddContainer()
        {
            Items.Add(HCDiagramShape);
            Alignment();
        }

        #endregion

        #region --Private Function--

        private void Initial()
        {

            Padding = new Padding(DiagramParameters.PADDING_SIZE);
            Width = WIDTH;
            Height = HEIGHT;

            CanResize = false;

            //外圍色塊
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;

            //物件配置
            CanAddItems = false;
            CanEdit = false;
            CanMove = false;
            CanSelect = true;
            ItemsCanSelect = true;
            CanDelete = false;

            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;

            CanAttachConnectorBeginPoint = false;
            CanAttachConnectorEndPoint = false;
            // With no connection points and both attach flags off, connectors cannot attach to the
            // container itself.
            ConnectionPoints = null;

            // Items are not clipped, so parts of the header outside the container bounds still
            // draw.
            ClipItemsToBounds = false;
        }




        #endregion





    }


}
