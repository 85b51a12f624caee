/*
 * Shows one bold text label that marks a redundant rack as Master or Standby. The label is sized
 * from the module height and locked against editing. The status property maps each enum value to
 * its caption. Only when the value changes does it rebuild the label through UpdateRackName, which
 * the constructor and Redraw also call. The caption appears only while the node operator reports
 * online mode; otherwise the label is blank, so a mode change shows only after Redraw or a status
 * change.
 */
using System;
using System.Linq;

using System.Windows.Forms;
using System.Drawing;

using Obledex.Diagram.Base.DeviceView;
using DevExpress.XtraDiagram;
using SolsaVel.Network.Structure;
using Obledex.Diagram.Shared;
using SolsaVel.Define.Appearance;
using SolsaVel.Common.CustomUI.Appearance;
using DevExpress.Utils;
using SolsaVel.Network.Operator;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Logger;
using SolsaVel.Define;

namespace Obledex.Diagram.AH.DeviceView
{
    public class DiagramContainer_RedundantLabelArea : DiagramContainer, ISkinChangeable
    {
        private static readonly string MASTER = "Master";

        private static readonly string STANDBY = "Standby";

        private readonly NodeInfoShell _nodeInfoShell;

        private DiagramShape_Label _labelName;
        private string _redundantLabelAreaName;

        private RedundantLabelAreaType _redundantLabelAreaTypeStatus;

        private NodeOperatorAH _nodeOperator;

        /// <summary>
        /// Half the module height; with a module height of 40, the label and the container are 40
        /// wide and 20 tall.
        /// </summary>
        private readonly float _height = AppearanceDefine.MODULE_HEIGHT / 2f;

        private readonly float _width = AppearanceDefine.MODULE_HEIGHT;

        public Guid NodeId
        {
            get;
        }

        public Guid RackId
        {
            get;
        }

        public RedundantLabelAreaType RedundantLabelAreaTypeStatus
        {
            get
            {
                return _redundantLabelAreaTypeStatus;
            }
            set
            {
                // Assigning the current value does nothing, so setting Standby right after
                // construction leaves the label untouched.
                if (_redundantLabelAreaTypeStatus != value)
                {
                    _redundantLabelAreaTypeStatus = value;

                    if(_redundantLabelAreaTypeStatus == RedundantLabelAreaType.Master)
                    {
                        _redundantLabelAreaName = MASTER;
                    }
                    else
                    {
                        _redundantLabelAreaName = STANDBY;
                    }
                    UpdateRackName();
                }
            }
        }

        public DiagramContainer_RedundantLabelArea(Guid nodeId, Guid rackId, NodeInfoShell nodeInfoShell)
        {
            NodeId = nodeId;
            RackId = rackId;

            _redundantLabelAreaName = string.Empty;

            //機架標籤物件
            _labelName = new DiagramShape_Label
            {
                Width = _width,
                Height = _height,
                X = 0,
                Y = 0,
            };
            _labelName.Appearance.FontStyleDelta = FontStyle.Bold;
            _nodeInfoShell = nodeInfoShell;
            _nodeOperator = _nodeInfoShell.GetNodeOperatorAH();
            Initial();
            // Set through the field rather than the property, because the setter's change check
            // would see Standby, the enum default, as no change and skip the caption.
            _redundantLabelAreaTypeStatus = RedundantLabelAreaType.Standby;
            _redundantLabelAreaName = STANDBY;
            UpdateRackName();
        }

        public void ChangeSkin()
        {
            _labelName.ChangeSkin();
        }

        public void Redraw()
        {
            UpdateRackName();
        }

        private void UpdateRackName()
        {
            if (_nodeOperator.IsOnlineMode())
            {
                _labelName.Content = _redundantLabelAreaName;
            }
            else
            {
                _labelName.Content = string.Empty;
            }

            _labelName.Height = _height;

            // The label is added to Items only once, so repeated calls only update its text and
            // size.
            if (!Items.Any(x => x == _labelName))
            {
                Items.Add(_labelName);
            }

            // The container takes the label's width and the fixed half height, so the two always
            // match in size.
            Width = _labelName.Width;
            Height = _height;
        }
        private void Initial()
        {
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
            ClipItemsToBounds = false;
        }
        /// <summary>
        /// Standby is the first member, so it is the backing field's default value before the
        /// constructor assigns it.
        /// </summary>
        public enum RedundantLabelAreaType
        {
            Standby,
            Master
        }

    }
}
