/*
 * Builds a fixed, non-editable diagram container for one rack of a node, and lays out three child
 * areas from left to right: labels, modules and statistical data. The constructor sets the node,
 * rack and shared display flag before creating the children, so all three areas get the same
 * identifiers and the same flag instance. Redraw refreshes each child, puts the statistical area
 * back if it is missing from Items, then repositions the children and resizes the container.
 * ChangeSkin forwards the skin change to every child that supports it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;

namespace Obledex.Diagram.IFD.DeviceView
{
    /// <summary>
    /// 虛擬機櫃
    /// </summary>
    internal sealed class DiagramContainer_VirtualRack : DiagramContainer, ISkinChangeable
    {
        /// <summary>
        /// 單位間距, 此間距基準為模組
        /// </summary>
        private const float Space = 1f;
        /// <summary>
        /// 節點資訊
        /// </summary>
        private readonly NodeInfoShell _nodeInfoShell;
        /// <summary>
        /// 是否顯示資訊
        /// </summary>
        private readonly ReferenceBool _showInfomation;

        /// <summary>
        /// 標籤區
        /// </summary>
        private DiagramContainer_LabelArea _diagramContainer_LabelArea;
        /// <summary>
        /// 模組區
        /// </summary>
        private DiagramContainer_ModuleArea _diagramContainer_ModuleArea;
        /// <summary>
        /// 統計資料區(可選)
        /// </summary>
        private DiagramContainer_StatsticalDataArea _diagramContainer_StatsticalDataArea;

        /// <summary>
        /// 建構
        /// </summary>
        /// <param name="nodeInfoShell">節點資訊</param>
        public DiagramContainer_VirtualRack(NodeInfoShell nodeInfoShell, Guid nodeId, Guid rackId, ReferenceBool showInfomation)
        {
            _nodeInfoShell = nodeInfoShell;

            NodeId = nodeId;
            RackId = rackId;

            _showInfomation = showInfomation;

            // Must run last, because the child areas are built from the node info, ids and flag
            // assigned above.
            InitializeComponents();
        }

        /// <summary>
        /// 節點識別
        /// </summary>
        public Guid NodeId { get; }
        /// <summary>
        /// 機櫃識別
        /// </summary>
        public Guid RackId { get; }

        /// <summary>
        /// 重新繪製
        /// </summary>
        public void Redraw()
        {
            //重繪
            _diagramContainer_LabelArea.Redraw();
            _diagramContainer_ModuleArea.Redraw();
            // Runs even when the statistical area is not currently in Items, so it is up to date
            // before being added back below.
            _diagramContainer_StatsticalDataArea.Redraw();
            //統計資料可選, 所以不是一定顯示
            if (!Items.Any(x => x == _diagramContainer_StatsticalDataArea))
            {
                // After this, the statistical area is always among Items when Alignment runs.
                Items.Add(_diagramContainer_StatsticalDataArea);
            }
            //對齊;
            Alignment();
        }
        /// <summary>
        /// 取得第一個模組
        /// </summary>
        /// <returns>第一個模組</returns>
        public DiagramContainer_Module_Ifd GetFirstModule()
        {
            // Returns null when the module area holds no modules.
            return _diagramContainer_ModuleArea.ModuleDiagramContainerList.FirstOrDefault();
        }

        /// <summary>
        /// 換膚
        /// </summary>
        public void ChangeSkin()
        {
            // Only children that implement ISkinChangeable are updated; any other items keep their
            // appearance.
            foreach (ISkinChangeable dst in Items.OfType<ISkinChangeable>())
            {
                dst.ChangeSkin();
            }
        }

        /// <summary>
        /// 初始化元件
        /// </summary>
        private void InitializeComponents()
        {
            //通道內容
            var nodeOperator = Operator.GetNodeOperator(_nodeInfoShell);
            // The label area gets an operator resolved from the node info, while the other two
            // areas get the node info itself.
            _diagramContainer_LabelArea = new DiagramContainer_LabelArea(NodeId, RackId, nodeOperator, _showInfomation);
            _diagramContainer_ModuleArea = new DiagramContainer_ModuleArea(_nodeInfoShell, NodeId, RackId, _showInfomation);
            _diagramContainer_StatsticalDataArea = new DiagramContainer_StatsticalDataArea(_nodeInfoShell, NodeId, RackId, _showInfomation);
            //物件區
            Items.Add(_diagramContainer_LabelArea);
            Items.Add(_diagramContainer_ModuleArea);
            Items.Add(_diagramContainer_StatsticalDataArea);
            //視窗
            Padding = new Padding(0);
            CanResize = false;
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.BorderSize = 0;
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            CanAddItems = false;
            CanEdit = false;
            CanMove = false;
            CanSelect = false;
            // The rack itself cannot be selected, moved or edited, but its child items can still
            // be selected.
            ItemsCanSelect = true;
            CanAttachConnectorBeginPoint = false;
            CanAttachConnectorEndPoint = false;
            CanDelete = false;
            ConnectionPoints = null;
            ClipItemsToBounds = false;
        }
        /// <summary>
        /// 對齊
        /// </summary>
        private void Alignment()
        {
            //基礎訊息
            //依照優先順序由左而右排版;
            _diagramContainer_LabelArea.X = 0;
            // Each area starts one Space after the previous one ends. For example, if the label
            // width is 10 and the module width is 20, the module area starts at X 11 and the
            // statistical area at X 32.
            _diagramContainer_ModuleArea.X = _diagramContainer_LabelArea.X + _diagramContainer_LabelArea.Width + Space;
            _diagramContainer_StatsticalDataArea.X = _diagramContainer_ModuleArea.X + _diagramContainer_ModuleArea.Width + Space;
            //物件大小與容器大小設定
            if (Items.Any(x => x == _diagramContainer_StatsticalDataArea))
            {
                // Continuing the example, a statistical width of 5 gives a container width of 32 +
                // 5 + 1 = 38.
                Width = _diagramContainer_StatsticalDataArea.X + _diagramContainer_StatsticalDataArea.Width + Space;
            }
            else
            {
                // When the statistical area is not in Items, the width ends one Space after the
                // module area.
                Width = _diagramContainer_ModuleArea.X + _diagramContainer_ModuleArea.Width + Space;
            }
            // Only the label area's height sets the container height, plus one Space.
            Height = _diagramContainer_LabelArea.Height + Space;
        }

    }
}
