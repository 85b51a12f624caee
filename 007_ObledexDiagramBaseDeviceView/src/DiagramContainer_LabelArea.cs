/*
 * Builds a fixed, non-interactive diagram container that holds one label showing a rack's name,
 * which it reads from the node operator. The constructor stores the ids, the operator and the
 * shared show-information flag, creates the label, applies the locked-down container settings and
 * fills the label. Redraw repeats that fill so it picks up the current flag and rack name. The
 * container's width follows the label, and its height depends on whether the rack is the main
 * module rack and whether information is shown.
 */
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Appearance;
using SolsaVel.Network.Operator;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Obledex.Diagram.Base.DeviceView
{
    public class DiagramContainer_LabelArea : DiagramContainer, ISkinChangeable
    {
        /// <summary>
        /// The flag is a shared reference that is read on every name and height computation, so a
        /// change to its Value takes effect on the next Redraw.
        /// </summary>
        public DiagramContainer_LabelArea(Guid nodeId, Guid rackId, NodeOperator nodeOperator, ReferenceBool showInfomation)
        {
            NodeId = nodeId;
            RackId = rackId;
            _nodeOperator = nodeOperator;
            _showInfomation = showInfomation;
            // The width of 80 becomes the container width in UpdateRackName, and this Height is
            // replaced there by MODULE_HEIGHT.
            _labelRackName = new DiagramShape_Label() { Width = 80, Height = _height, X = 0, Y = AppearanceDefine.MODULE_HEIGHT };

            Initial();
            UpdateRackName();
        }

        public Guid NodeId { get; }

        public Guid RackId { get; }

        private float _labelRackPositionY
        {
            get
            {
                if (_nodeOperator.IsMainModuleRack(RackId))
                    return AppearanceDefine.MODULE_HEIGHT;

                if (!_showInfomation.Value)
                    return AppearanceDefine.MODULE_HEIGHT / 2f;
                else
                    return AppearanceDefine.MODULE_HEIGHT;
            }
        }

        /// <summary>
        /// The main module rack, or information being shown, gives 2 × MODULE_HEIGHT; otherwise it
        /// is 1.5 × MODULE_HEIGHT, e.g. 80 versus 60 for a module height of 40.
        /// </summary>
        private float _height
        {
            get
            {
                if (_nodeOperator.IsMainModuleRack(RackId))
                    return 2 * AppearanceDefine.MODULE_HEIGHT;

                if (!_showInfomation.Value)
                    return AppearanceDefine.MODULE_HEIGHT + AppearanceDefine.MODULE_HEIGHT / 2f;
                else
                    return 2 * AppearanceDefine.MODULE_HEIGHT;
            }
        }

        public void ChangeSkin()
        {
            _labelRackName.ChangeSkin();
        }

        public void Redraw()
        {
            UpdateRackName();
        }

        private void UpdateRackName()
        {
            // When information is hidden the label stays in Items with empty content, so it keeps
            // its place in the container.
            if (_showInfomation.Value)
            {
                _labelRackName.Content = _nodeOperator.GetRackName(RackId);
            }
            else
            {
                _labelRackName.Content = string.Empty;
            }

            _labelRackName.Height = AppearanceDefine.MODULE_HEIGHT;

            // The check keeps repeated Redraw calls from adding the same label twice.
            if (!Items.Any(x => x == _labelRackName))
            {
                Items.Add(_labelRackName);
            }

            // The container takes the label's width, but its height comes from _height, so it can
            // be taller than the label.
            Width = _labelRackName.Width;
            Height = _height;
        }

        private void Initial()
        {
            // 設定自己
            Padding = new Padding(0);
            // These settings lock the container against resizing, moving, editing, deleting and
            // connectors, while its items can still be selected.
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
            // With clipping off, the label is not cut at the container's bounds.
            ClipItemsToBounds = false;
        }

        private readonly ReferenceBool _showInfomation;
        private readonly NodeOperator _nodeOperator;
        private DiagramShape_Label _labelRackName;
    }
}
