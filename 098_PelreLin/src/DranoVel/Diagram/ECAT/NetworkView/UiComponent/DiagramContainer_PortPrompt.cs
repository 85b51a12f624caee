/*
 * Builds a fixed, non-interactive key box for port and link drawing. Three colored swatches with
 * labels are stacked on the left, and two hot-connect group shapes with labels form a second
 * column. The constructor runs Initial, Init and Alignment in order. Init creates and sizes every
 * item, and Alignment reads those sizes to place the items and derive the container's final size.
 * ChangeSkin forwards skin changes to children that support them and resets the border color.
 */
#region

using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

#endregion

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
    internal class DiagramContainer_PortPrompt : DiagramContainer, ISkinChangeable
    {
        /// <summary>
        /// Each entry pairs a label with a marker; the MII, EBus and junction markers are plain
        /// colored rectangles, while the two hot-connect markers are DiagramShape_HotConnectGroup
        /// instances.
        /// </summary>
        private DiagramShape_Label _messageMii;
        private DiagramShape _miiShape;

        private DiagramShape_Label _messageEBus;
        private DiagramShape _eBusShape;

        private DiagramShape_Label _messageJunction;
        private DiagramShape _junctionShape;

        private DiagramShape_Label _messagehotConnectHeader;
        private DiagramShape_HotConnectGroup _hotConnectHeaderShape;

        private DiagramShape_Label _messagehotConnectMember;
        private DiagramShape_HotConnectGroup _hotConnectMemberShape;

        /// <summary>
        /// Starting size only; Alignment replaces Width and Height. SPACE_OFFSET is the gap between
        /// items and around the edge.
        /// </summary>
        private static readonly int HEIGHT = 35;
        private static readonly int WIDTH = 100;
        private static readonly int SPACE_OFFSET = 5;

        public DiagramContainer_PortPrompt()
        {
            // Alignment reads the fields and sizes set in Init, so the three calls must stay in
            // this order or it dereferences null fields.
            Initial();
            Init();
            Alignment();
        }

        public void ChangeSkin()
        {
            // Only children implementing ISkinChangeable are refreshed; the swatch fill colors
            // assigned in Init are not reapplied here.
            foreach (ISkinChangeable diagramItem in Items.OfType<ISkinChangeable>())
            {
                diagramItem.ChangeSkin();
            }

            Appearance.BorderColor = AutoColorDefine.FromSkin.ECAT_DEVICE_NAME_COLOR;
        }

        private void Alignment()
        {
            // With the 11-wide swatches, messageXBasePoint is 16 and miiXBasePoint is 21, so the
            // left labels start one gap right of the swatch column; hotConnectXBasePoint is the
            // 22-wide hot-connect shape plus a gap, 27.
            float messageXBasePoint = Math.Max(Math.Max(_miiShape.Width, _eBusShape.Width), _junctionShape.Width) + SPACE_OFFSET;
            float hotConnectXBasePoint = Math.Max(_hotConnectHeaderShape.Width, _hotConnectMemberShape.Width) + SPACE_OFFSET;
            float miiXBasePoint = messageXBasePoint + SPACE_OFFSET;

            // Swatch rows land at Y 5, 25 and 45 for 15-high swatches; each label repeats its
            // swatch's Y expression so text and swatch share a top edge.
            _miiShape.X = SPACE_OFFSET;
            _miiShape.Y = SPACE_OFFSET;
            _messageMii.X = miiXBasePoint;
            _messageMii.Y = _miiShape.Y;

            _eBusShape.X = SPACE_OFFSET;
            _eBusShape.Y = _miiShape.Y + _miiShape.Height + SPACE_OFFSET;
            _messageEBus.X = miiXBasePoint;
            _messageEBus.Y = _miiShape.Y + _miiShape.Height + SPACE_OFFSET;

            _junctionShape.X = SPACE_OFFSET;
            _junctionShape.Y = _eBusShape.Y + _eBusShape.Height + SPACE_OFFSET;
            _messageJunction.X = miiXBasePoint;
            _messageJunction.Y = _eBusShape.Y + _eBusShape.Height + SPACE_OFFSET;

            // The three left labels share one width from Init, so the MII label's width locates
            // the second column at 21 plus that width plus 5.
            miiXBasePoint = miiXBasePoint + _messageMii.Width + SPACE_OFFSET;

            _hotConnectHeaderShape.X = miiXBasePoint;
            _hotConnectHeaderShape.Y = SPACE_OFFSET;
            _messagehotConnectHeader.X = miiXBasePoint + hotConnectXBasePoint;
            _messagehotConnectHeader.Y = SPACE_OFFSET;

            _hotConnectMemberShape.X = miiXBasePoint;
            // The member shape sits 2 below the second swatch row, Y 27 with the sizes from Init,
            // and its label copies that Y.
            _hotConnectMemberShape.Y = _miiShape.Y + _miiShape.Height + SPACE_OFFSET + 2;
            _messagehotConnectMember.X = miiXBasePoint + hotConnectXBasePoint;
            _messagehotConnectMember.Y = _hotConnectMemberShape.Y;

            // Height comes from the swatch column alone, 45 + 15 + 5 = 65; Width ends at the
            // header label's right edge, which matches the member label's because both share one
            // width.
            Height = _junctionShape.Y + _junctionShape.Height + SPACE_OFFSET;
            Width = _messagehotConnectHeader.X + _messagehotConnectHeader.Width;
        }

        private void Init()
        {
            // mii
            _messageMii = new DiagramShape_Label(8f, FontStyle.Bold);
            _messageMii.SetText("MII");
            _messageMii.Appearance.TextOptions.HAlignment = HorzAlignment.Near;

            // EBus
            _messageEBus = new DiagramShape_Label(8f, FontStyle.Bold);
            _messageEBus.SetText("EBus");
            _messageEBus.Appearance.TextOptions.HAlignment = HorzAlignment.Near;

            // junction
            _messageJunction = new DiagramShape_Label(8f, FontStyle.Bold);
            _messageJunction.SetText("Inner Link");
            _messageJunction.Appearance.TextOptions.HAlignment = HorzAlignment.Near;

            // The left labels all take the widest measured text of the three, so Alignment can
            // place the second column past every one of them using the MII label's width.
            Size sizeMessageMii = TextRenderer.MeasureText(_messageMii.OrginalText, _messageMii.Appearance.Font);
            Size sizeMessageEBus = TextRenderer.MeasureText(_messageEBus.OrginalText, _messageEBus.Appearance.Font);
            Size sizeMessageJunction = TextRenderer.MeasureText(_messageJunction.OrginalText, _messageJunction.Appearance.Font);
            int maxWidth = Math.Max(Math.Max(sizeMessageMii.Width, sizeMessageEBus.Width), sizeMessageJunction.Width);

            _messageMii.Width = maxWidth;
            _messageEBus.Width = maxWidth;
            _messageJunction.Width = maxWidth;

            // header
            _messagehotConnectHeader = new DiagramShape_Label(8f, FontStyle.Bold);
            _messagehotConnectHeader.SetText("HotConnect Header");
            _messagehotConnectHeader.Appearance.TextOptions.HAlignment = HorzAlignment.Near;

            // member
            _messagehotConnectMember = new DiagramShape_Label(8f, FontStyle.Bold);
            _messagehotConnectMember.SetText("HotConnect Member");
            _messagehotConnectMember.Appearance.TextOptions.HAlignment = HorzAlignment.Near;

            // The hot-connect labels form a separate width group, measured apart from the left
            // column; maxWidth is reused for it.
            Size sizehotConnectHeader = TextRenderer.MeasureText(_messagehotConnectHeader.OrginalText, _messagehotConnectHeader.Appearance.Font);
            Size sizehotConnectMember = TextRenderer.MeasureText(_messagehotConnectMember.OrginalText, _messagehotConnectMember.Appearance.Font);
            maxWidth = Math.Max(sizehotConnectHeader.Width, sizehotConnectMember.Width);

            _messagehotConnectHeader.Width = maxWidth;
            _messagehotConnectMember.Width = maxWidth;

            Items.Add(_messageMii);
            Items.Add(_messageEBus);
            Items.Add(_messageJunction);
            Items.Add(_messagehotConnectHeader);
            Items.Add(_messagehotConnectMember);

            // Each swatch gets a skin fill, a transparent border, and a MinSize equal to its Size;
            // that 11 by 15 size is what Alignment's arithmetic reads.
            _miiShape = new DiagramShape();
            _miiShape.Appearance.BackColor = AutoColorDefine.FromSkin.ECAT_MII_COLOR;
            _miiShape.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            _miiShape.Size = new SizeF(11, 15);
            _miiShape.MinSize = new SizeF(11, 15);

            _eBusShape = new DiagramShape();
            _eBusShape.Appearance.BackColor = AutoColorDefine.FromSkin.ECAT_EBUS_COLOR;
            _eBusShape.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            _eBusShape.Size = new SizeF(11, 15);
            _eBusShape.MinSize = new SizeF(11, 15);

            _junctionShape = new DiagramShape();
            _junctionShape.Appearance.BackColor = AutoColorDefine.FromSkin.ECAT_JUNCTION_COLOR;
            _junctionShape.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            _junctionShape.Size = new SizeF(11, 15);
            _junctionShape.MinSize = new SizeF(11, 15);

            // The constructor flag is the only difference between the header and member shapes;
            // both are 22 by 14 with a Tahoma 9 bold font.
            _hotConnectHeaderShape = new DiagramShape_HotConnectGroup(true);
            _hotConnectHeaderShape.Size = new SizeF(22, 14);
            _hotConnectHeaderShape.Appearance.Font = new Font("Tahoma", 9, FontStyle.Bold);

            _hotConnectMemberShape = new DiagramShape_HotConnectGroup(false);
            _hotConnectMemberShape.Size = new SizeF(22, 14);
            _hotConnectMemberShape.Appearance.Font = new Font("Tahoma", 9, FontStyle.Bold);

            Items.Add(_miiShape);
            Items.Add(_eBusShape);
            Items.Add(_junctionShape);
            Items.Add(_hotConnectHeaderShape);
            Items.Add(_hotConnectMemberShape);
        }

        private void Initial()
        {
            // Makes the container static: it cannot be resized, moved, selected, edited, deleted,
            // attached to connectors or given new items, and its children cannot be selected or
            // moved.
            Padding = new Padding(0);
            Width = WIDTH;
            Height = HEIGHT;
            CanResize = false;
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Shape = StandardContainers.Alternating;
            CanAddItems = false;
            CanEdit = false;
            CanMove = false;
            CanSelect = false;
            ItemsCanSelect = false;
            ItemsCanMove = false;
            Appearance.BorderSize = DiagramParameters.BORDER_SIZE;
            Appearance.BorderColor = AutoColorDefine.FromSkin.ECAT_DEVICE_NAME_COLOR;
            CanAttachConnectorEndPoint = false;
            CanAttachConnectorBeginPoint = false;
            CanDelete = false;
            // With clipping off, children extending past the container's bounds are still drawn.
            ClipItemsToBounds = false;
        }
    }
}
