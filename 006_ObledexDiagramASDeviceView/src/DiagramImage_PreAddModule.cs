/*
 * Selectable placeholder image sized to fit a module slot, tagged with a node, a rack and the side
 * it stands for. The rack container finds placeholders by Direction and uses that side to pick the
 * nearest module.
 */
using System;
using System.Drawing;
using DevExpress.Diagram.Core;
using DevExpress.XtraDiagram;
using Obledex.Diagram.AS.DeviceView.Properties;
using Obledex.Diagram.Base.DeviceView;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Define.Appearance;
using SolsaVel.Define.Enum;

namespace Obledex.Diagram.AS.DeviceView
{
    public sealed class DiagramImage_PreAddModule : DiagramImage
    {
        /// <summary>
        /// Used only for the item's own Padding. The sizing below uses
        /// AppearanceDefine.PADDING_SIZE instead.
        /// </summary>
        private static readonly int PADDING_SIZE = 10;

        public DiagramImage_PreAddModule(AppendDirection direction, Guid nodeId, Guid rackId)
        {
            NodeId = nodeId;
            RackId = rackId;
            Direction = direction;

            var image = Resources.pre_add_module_30x65;

            if (image != null)
            {
                // Height is the module height less half the shared padding, and width is scaled to
                // keep the image's proportions. For example, a 20×40 image with a target height of
                // 60 gets a width of 30.
                Height = AppearanceDefine.MODULE_HEIGHT - AppearanceDefine.PADDING_SIZE * 0.5f;

                Width = image.Width * (AppearanceDefine.MODULE_HEIGHT - AppearanceDefine.PADDING_SIZE * 0.5f) / image.Height;

                Image = image;
            }

            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            CanCopy = false;
            CanDelete = false;
            CanEdit = false;
            CanResize = false;
            CanRotate = false;
            CanMove = false;
            // Of the interaction flags, selection alone is enabled, so the placeholder can be
            // picked but not moved, edited or deleted.
            CanSelect = true;
            CanAttachConnectorEndPoint = false;
            CanAttachConnectorBeginPoint = false;
            CanDelete = false;
            StretchMode = StretchMode.Stretch;
            Appearance.BorderSize = AppearanceDefine.MODULE_BORDER_SIZE;
            Padding = new System.Windows.Forms.Padding(PADDING_SIZE);
            SelectionLayer = UniqueSelectionLayer.NewInstance;
        }

        /// <summary>
        /// Read by the rack container to find the placeholder for a side and to choose the leftmost
        /// or rightmost module.
        /// </summary>
        public AppendDirection Direction { get; set; }
        public Guid NodeId { get; set; }
        public Guid RackId { get; set; }
    }
}
