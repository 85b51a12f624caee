/*
 * Shows a rack's statistics as a vertical stack of icon labels inside a fixed diagram container:
 * total width, internal current, external current and, when present, power-supply current.
 * InitializeComponents creates the four labels in that order. Refresh(data) stores the statistics,
 * and Refresh() formats the texts, adds or removes the power-supply row depending on whether that
 * value exists, sets the height, centres the rows vertically and sets the width. Derived classes
 * can replace the width text through RefreshTotalWidth and reach the data and labels through
 * protected fields.
 */
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Utility;
using SolsaVel.Language;
using SolsaVel.Network.Operator;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Obledex.Diagram.Base.DeviceView
{
    public class DiagramContainer_StatsticalData : DiagramContainer, ISkinChangeable
    {
        public DiagramContainer_StatsticalData(Guid? nodeId, Guid? rackId)
        {
            NodeId = nodeId;
            RackId = rackId;

            InitializeComponents();
        }

        public Guid? NodeId { get; }

        public Guid? RackId { get; }

        /// <summary>
        /// Null is accepted here, because Refresh() replaces missing data with zero statistics.
        /// </summary>
        public void Refresh(NodeOperatorStatistics.RackStatistics data)
        {
            _rawData = data;
            Refresh();
        }

        public void Refresh()
        {
            if (_rawData == null)
            {
                // The substitute has a null power-supply current, so the power-supply row is
                // removed and the other rows show zeros.
                _rawData = new NodeOperatorStatistics.RackStatistics(0f, 0f, 0f, null);
            }

            // The texts are set before the label heights and widths are read for the container
            // size below.
            RefreshTotalWidth();

            _labelInternalCurrent.Text = string.Format(UserInterface.ModuleTotalPowerCurrentConsumptionInternal, _rawData.InternalCurrent);

            _labelExternalCurrent.Text = string.Format(UserInterface.ModuleTotalPowerCurrentConsumptionExternal, _rawData.ExternalCurrent);

            if (_rawData.PowerSupplyCurrent != null)
            {
                _labelPowerSupplyCurrent.Text = string.Format(UserInterface.PowerCurrentOutput, _rawData.PowerSupplyCurrent);
                // The height is the sum of the four row heights, but never less than
                // DefaultHeight. For example, rows of 16 give 64, and three rows of 16 give 48,
                // which becomes 50.
                Height = Math.Max(DefaultHeight, _labelTotalWidth.Height + _labelInternalCurrent.Height + _labelExternalCurrent.Height + _labelPowerSupplyCurrent.Height);
                if (!Items.Contains(_labelPowerSupplyCurrent))
                {
                    Items.Add(_labelPowerSupplyCurrent);
                }
            }
            else
            {
                Height = Math.Max(DefaultHeight, _labelTotalWidth.Height + _labelInternalCurrent.Height + _labelExternalCurrent.Height);
                // Removing the row keeps Items equal to the visible rows, because the row layout
                // is computed from Items.Count.
                if (Items.Contains(_labelPowerSupplyCurrent))
                {
                    Items.Remove(_labelPowerSupplyCurrent);
                }
               
            }

            // The width is that of the widest visible row, and the power-supply row counts only
            // when it is present.
            var width = Math.Max(_labelTotalWidth.Width, Math.Max(_labelInternalCurrent.Width, _labelExternalCurrent.Width));

            // The layout uses the Height set above, so it has to run after that assignment.
            CalculateYPositionOfRowContainers();

            if (_rawData.PowerSupplyCurrent != null)
            { 
                width = Math.Max(width, _labelPowerSupplyCurrent.Width);
            } 

            // The border is added on both sides; InitializeComponents sets it to 0, so the width
            // equals the widest row unless that setting changes.
            Width = width + Appearance.BorderSize * 2;
        }

        /// <summary>
        /// The power-supply label is reskinned even when it is not currently in Items, so it
        /// matches the skin when it is added back.
        /// </summary>
        public void ChangeSkin()
        {
            _labelTotalWidth.ChangeSkin();
            _labelInternalCurrent.ChangeSkin();
            _labelExternalCurrent.ChangeSkin();
            _labelPowerSupplyCurrent.ChangeSkin();
        }

        /// <summary>
        /// This is a virtual hook for the total-width row. By default it shows the width followed
        /// by "mm".
        /// </summary>
        protected virtual void RefreshTotalWidth()
        {
            _labelTotalWidth.Text = string.Format(UserInterface.ModuleTotalWidth, $"{_rawData.TotalWidth}mm");
        }

        private void InitializeComponents()
        {
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;

            CanCopy = false;
            CanDelete = false;
            CanEdit = false;
            CanResize = false;
            CanRotate = false;
            CanMove = false;
            CanSelect = false;
            CanAttachConnectorEndPoint = false;
            CanAttachConnectorBeginPoint = false;
            Appearance.BorderSize = 0;
            Padding = new Padding(0, 0, 0, 0);

            // The order of the Items.Add calls sets the top-to-bottom row order used by
            // CalculateYPositionOfRowContainers.
            _labelTotalWidth = new DiagramContainer_IconLabel(TotalWidthImage)
                                                              {
                                                                  Padding = new Padding(0, 0, 0, 0)
                                                              };
            Items.Add(_labelTotalWidth);

            _labelInternalCurrent = new DiagramContainer_IconLabel(ConsumptionImage) { Padding = new Padding(0, 0, 0, 0) };
            Items.Add(_labelInternalCurrent);

            _labelExternalCurrent = new DiagramContainer_IconLabel(ConsumptionImage) { Padding = new Padding(0, 0, 0, 0) };
            Items.Add(_labelExternalCurrent);

            _labelPowerSupplyCurrent = new DiagramContainer_IconLabel(SupplyImage) { Padding = new Padding(0, 0, 0, 0) };
            Items.Add(_labelPowerSupplyCurrent);
        }

        /// <summary>
        /// Stacks the items outward from the vertical centre. With an odd count, the middle item is
        /// centred. With an even count, the two middle items meet at Height/2. With Height 50 and
        /// three rows of 16, the Y values are 1, 17 and 33. With Height 64 and four rows of 16,
        /// they are 0, 16, 32 and 48.
        /// </summary>
        private void CalculateYPositionOfRowContainers()
        {
            // With no items there is nothing to place.
            if (Items.Count < 1)
                return;

            if (Items.Count % 2 == 0)
            {
                // 計算中間向上依序排列
                var diagramItem = Items[Items.Count / 2 - 1];
                diagramItem.Y = (Height / 2 - diagramItem.Height);
                for (var indexOfRowContainer = ((Items.Count / 2) - 2); indexOfRowContainer >= 0; indexOfRowContainer--)
                {
                    var previousItem = Items[indexOfRowContainer];
                    previousItem.Y = diagramItem.Y - previousItem.Height;
                    diagramItem = previousItem;
                }

                // 計算中間向下依序排列
                diagramItem = Items[Items.Count / 2];
                diagramItem.Y = Height / 2;
                for (var indexOfRowContainer = ((Items.Count / 2) + 1); indexOfRowContainer < Items.Count; indexOfRowContainer++)
                {
                    var nextItem = Items[indexOfRowContainer];
                    nextItem.Y = diagramItem.Y + diagramItem.Height;
                    diagramItem = nextItem;
                }
            }
            else
            {
                // 計算中間向上依序排列
                var diagramItem = Items[Items.Count / 2];
                diagramItem.Y = Height / 2 - diagramItem.Height / 2;

                var previousItem = diagramItem;
                for (var indexOfRowContainer = ((Items.Count / 2) - 1); indexOfRowContainer >= 0; indexOfRowContainer--)
                {
                    var itemPrevious = Items[indexOfRowContainer];
                    itemPrevious.Y = previousItem.Y - itemPrevious.Height;
                    previousItem = itemPrevious;
                }

                // 計算中間向下依序排列
                previousItem = diagramItem;
                for (var indexOfRowContainer = ((Items.Count / 2) + 1); indexOfRowContainer < Items.Count; indexOfRowContainer++)
                {
                    var nextItem = Items[indexOfRowContainer];
                    nextItem.Y = previousItem.Y + previousItem.Height;
                    previousItem = nextItem;
                }
            }
        }

        protected NodeOperatorStatistics.RackStatistics _rawData;

        protected DiagramContainer_IconLabel _labelTotalWidth;

        protected DiagramContainer_IconLabel _labelInternalCurrent;

        protected DiagramContainer_IconLabel _labelExternalCurrent;

        protected DiagramContainer_IconLabel _labelPowerSupplyCurrent;

        /// <summary>
        /// This is the minimum container height that Refresh applies.
        /// </summary>
        private static readonly int DefaultHeight = 50;

        private static readonly Image TotalWidthImage = Properties.Resources.best_fit_16x16;

        private static readonly Image ConsumptionImage = Properties.Resources.meter_16x16;

        private static readonly Image SupplyImage = Properties.Resources.meter_16x16;
    }
}
