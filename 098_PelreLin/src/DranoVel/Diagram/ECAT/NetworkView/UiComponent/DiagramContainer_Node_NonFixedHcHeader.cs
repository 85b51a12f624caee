/*
 * Wraps one non-fixed handwheel header shape in a transparent container that can't be moved,
 * edited or deleted, and whose size follows that shape plus padding. The constructor runs Initial
 * for the default 300x85 size and flags, then builds the header shape from hcId and the node
 * model. AddContainer adds that shape and aligns, and the constructor aligns once more before it
 * stores the id. ChangeHcId passes a new id to the shape and keeps the local copy in step.
 */
using SolsaVel.Common.CustomUI.Appearance;
using System;
using System.Windows.Forms;
using SolsaVel.Common.Utility;
using PelreLin.DranoVel.Network.EtherCAT;
using Properties = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
    /// <summary>
    /// 副手搖輪的抬頭
    /// </summary>
    internal class DiagramContainer_Node_NonFixedHcHeader : DiagramContainer_Node, ISkinChangeable
    {
        #region Member

        /// <summary>
        /// HcID
        /// </summary>
        private uint _hcId;
        /// <summary>
        /// These are only the starting size, because Alignment replaces it with the size of the
        /// header shape.
        /// </summary>
        private static readonly Int32 HEIGHT = 85;
        private static readonly Int32 WIDTH = 300;

        #endregion Member

        #region Public Property

        public DiagramShape_NonFixHcHeader HCDiagramShape { get; private set; }

        #endregion Public Property

        #region Public Constructor

        public DiagramContainer_Node_NonFixedHcHeader(NodeInfo_ECAT_Base nodeInfo, uint hcId)
            : base(nodeInfo, false)
        {
            Initial();
            // The shape is created only when it isn't set yet. AddContainer and Alignment read it,
            // so it must exist before they run.
            if (HCDiagramShape == null)
            {
                HCDiagramShape = new DiagramShape_NonFixHcHeader(hcId, _nodeInfo);
            }

            AddContainer();
            Alignment();
            _hcId = hcId;
        }

        #endregion Public Constructor

        public void ChangeHcId(uint changedHcId)
        {
            // The shape is updated first, and then the stored id is changed to match.
            HCDiagramShape.ChangeReId(changedHcId);
            _hcId = changedHcId;
        }

        /// <summary>
        /// 畫面內的物件調整
        /// 水平/垂直置中、Border加入間距後的大小
        /// </summary>
        public override void Alignment()
        {
            // With a header shape of 280x60 and a padding of 5, the container becomes 290x70.
            Height = HCDiagramShape.Height + (DiagramParameters.PADDING_SIZE * 2);
            Width = HCDiagramShape.Width + (DiagramParameters.PADDING_SIZE * 2);
        }

        protected override void AddContainer()
        {
            Items.Add(HCDiagramShape);
            Alignment();
        }

        private void Initial()
        {
            Padding = new Padding(DiagramParameters.PADDING_SIZE);
            Width = WIDTH;
            Height = HEIGHT;
            CanResize = false;
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            CanAddItems = false; //禁止於容器中加入元件
            CanEdit = false;
            CanMove = false;
            CanSelect = true;
            ItemsCanSelect = true;
            CanDelete = false;
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            CanAttachConnectorBeginPoint = false;
            CanAttachConnectorEndPoint = false;
            // With no connection points and both attach flags off, connectors can't be attached to
            // this header.
            ConnectionPoints = null;
            ClipItemsToBounds = false;
        }
    }
}
