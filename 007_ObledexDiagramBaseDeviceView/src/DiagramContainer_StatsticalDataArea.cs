/*
 * Places a rack's statistics panel and, for the main module rack only, a power warning label
 * inside one fixed diagram container. The constructor builds the warning label and, through the
 * overridable GetDiagramContainer_StatsticalData, the statistics panel, sizing both from the
 * shared show-information flag. It then locks down the container and runs UpdateStatisticalData,
 * which Redraw repeats. Each update fetches the rack's statistics, picks the warning message or
 * removes the warning, adds or removes the panel according to the flag, and resizes the container.
 */
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Appearance;
using SolsaVel.Language;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using System;
using System.Linq;
using System.Windows.Forms;
using Obledex.Diagram.Shared;
using Message = SolsaVel.Language.Message;

namespace Obledex.Diagram.Base.DeviceView
{
    public class DiagramContainer_StatsticalDataArea : DiagramContainer, ISkinChangeable
    {
        public DiagramContainer_StatsticalDataArea(NodeInfoShell nodeInfoShell, Guid nodeId, Guid rackId, ReferenceBool showInfomation)
        {
            NodeId = nodeId;
            RackId = rackId;
            _nodeInfoShell = nodeInfoShell;
            ShowInfomation = showInfomation;

            // The label's Y and Height are evaluated only here, so a later change to the flag does
            // not move or resize the warning.
            LabelWarningPowerSupplyCurrent = new DiagramContainer_IconLabel(Properties.Resources.warning_16x16) { X = 0, Y = _iconLabelPositionY, Padding = new Padding(RIGHT_LABEL_PADDING_SIZE * 2, 0, 0, 0), Height = _contentHeight };

            LabelContainerStatisticalData = GetDiagramContainer_StatsticalData();

            // The panel's Refresh recomputes its Height, so this value lasts only until the first
            // update made with information shown.
            LabelContainerStatisticalData.Height = _contentHeight;

            Initial();
            UpdateStatisticalData();
        }

        public Guid NodeId { get; }

        public Guid RackId { get; }

        protected float _statsticalDataPositionY
        {
            get
            {
                if (_nodeInfoShell.GetNodeOperator().IsMainModuleRack(RackId))
                    return AppearanceDefine.MODULE_HEIGHT;

                return ShowInfomation.Value ? AppearanceDefine.MODULE_HEIGHT : AppearanceDefine.MODULE_HEIGHT;
            }
        }

        /// <summary>
        /// The main rack, or information being shown, gives 35. Otherwise the label moves down by
        /// half a module height to 17.5 + MODULE_HEIGHT/2.
        /// </summary>
        protected float _iconLabelPositionY
        {
            get
            {
                if (_nodeInfoShell.GetNodeOperator().IsMainModuleRack(RackId))
                    return 35;

                if (!ShowInfomation.Value)
                    return 17.5F + (float)AppearanceDefine.MODULE_HEIGHT / 2;
                else
                    return 35;
            }
        }

        /// <summary>
        /// This depends only on the flag: 1.5 × MODULE_HEIGHT when information is hidden, 2 ×
        /// MODULE_HEIGHT when it is shown.
        /// </summary>
        protected float _height
        {
            get
            {
                if (!ShowInfomation.Value)
                    return AppearanceDefine.MODULE_HEIGHT + AppearanceDefine.MODULE_HEIGHT / 2f;
                else
                    return 2 * AppearanceDefine.MODULE_HEIGHT;
            }
        }

        protected float _contentHeight
        {
            get
            {
                if (!ShowInfomation.Value)
                    return (float)AppearanceDefine.MODULE_HEIGHT / 2;
                else
                    return (float)AppearanceDefine.MODULE_HEIGHT;
            }
        }

        /// <summary>
        /// Only the children currently in Items are reskinned, so a removed panel or warning keeps
        /// its old skin.
        /// </summary>
        public void ChangeSkin()
        {
            foreach (var item in Items.OfType<ISkinChangeable>())
            {
                item.ChangeSkin();
            }
        }

        public void Redraw()
        {
            UpdateStatisticalData();
        }

        protected virtual DiagramContainer_StatsticalData GetDiagramContainer_StatsticalData()
        {
            return new DiagramContainer_StatsticalData(NodeId, RackId) { Padding = new Padding(RIGHT_LABEL_PADDING_SIZE * 2, 0, 0, 0) };
        }

        protected virtual void UpdateStatisticalData()
        {
            var nodeOperator = _nodeInfoShell.GetNodeOperator();

            // The statistics are fetched before SetWarningLabel because it reads _rackStatistics.
            _rackStatistics = nodeOperator.ProductStatistics.GetRackStatistics(RackId);


            SetWarningLabel();

            if (!ShowInfomation.Value)
            {
                // A hidden panel is not refreshed, so its texts are updated only when it is shown
                // again.
                Items.Remove(LabelContainerStatisticalData);
            }
            else
            {
                LabelContainerStatisticalData.Refresh(_rackStatistics);

                LabelContainerStatisticalData.Y = _statsticalDataPositionY;

                if (!Items.Any(x => x == LabelContainerStatisticalData))
                {
                    Items.Add(LabelContainerStatisticalData);
                }
            }

            Height = _height;

            // Both children's widths count, even when one of them is not currently in Items.
            Width = Math.Max(LabelContainerStatisticalData.Width, LabelWarningPowerSupplyCurrent.Width);
        }

        /// <summary>
        /// Only the main module rack can show a warning. The first check that matches, in the order
        /// overload, over-supply, AS_PS02A case, sets the text. If none matches, or for any other
        /// rack, the label is removed and the method returns early.
        /// </summary>
        protected virtual void SetWarningLabel()
        {
            var nodeOperator = _nodeInfoShell.GetNodeOperator();

            if (nodeOperator.IsMainModuleRack(RackId))
            {
                if (NodeOperatorStatistics.IsAsSeriesPowerConsumptionOverload(_rackStatistics))
                {
                    LabelWarningPowerSupplyCurrent.Text = string.Format(Message.PowerConsumptionOverLimit_AS_Series, NodeOperatorStatistics.AS_MAX_INTERNAL_CURRENT_CONSUMPTION);
                }
                else
                if (NodeOperatorStatistics.IsAsSeriesPowerConsumptionOverSupply(_rackStatistics))
                {
                    LabelWarningPowerSupplyCurrent.Text = Message.PowerConsumptionOverSupply;
                }
                else
                if (NodeOperatorStatistics.AsSeriesMainRackWithMoreThanTwoAioWhileAttachedAS_PS02A(nodeOperator, RackId))
                {
                    LabelWarningPowerSupplyCurrent.Text = string.Format(Message.AsPs02aNeedExtraPowerSupply, 2);
                }
                else
                {
                    Items.Remove(LabelWarningPowerSupplyCurrent);
                    return;
                }
            }
            else
            {
                Items.Remove(LabelWarningPowerSupplyCurrent);
                return;
            }

            // The label is added only if it is missing, so repeated updates do not duplicate it.
            if (!Items.Any(x => x == LabelWarningPowerSupplyCurrent))
            {
                Items.Add(LabelWarningPowerSupplyCurrent);
            }
        }

        private void Initial()
        {
            // 設定自己
            Padding = new Padding(0);
            CanResize = false;
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.BorderSize = 0;
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            CanAddItems = false;
            CanEdit = false;
            CanMove = false;
            CanSelect = false;
            ItemsCanSelect = true;
            CanAttachConnectorBeginPoint = false;
            CanAttachConnectorEndPoint = false;
            CanDelete = false;
            ConnectionPoints = null;
        }

        /// <summary>
        /// Both children get double this value, 20, as left padding.
        /// </summary>
        protected static readonly int RIGHT_LABEL_PADDING_SIZE = 10;
        protected readonly ReferenceBool ShowInfomation;
        protected readonly DiagramContainer_StatsticalData LabelContainerStatisticalData;
        protected readonly DiagramContainer_IconLabel LabelWarningPowerSupplyCurrent;
        protected NodeOperatorStatistics.RackStatistics _rackStatistics;
        protected NodeInfoShell _nodeInfoShell;
    }
}
