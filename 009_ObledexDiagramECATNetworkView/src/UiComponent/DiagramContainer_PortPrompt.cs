/*
 * Builds a locked legend box that pairs each colored marker with a text label: MII, EBus and Inner
 * Link in a left column, and HotConnect Header and Member in a right column. The constructor runs
 * three steps in order. Initial sets the container style, Init creates and adds the labels and
 * shapes with fixed sizes, and Alignment positions them from those sizes and then resizes the
 * container to fit. Alignment reads widths and heights that only exist after Init, so the order
 * cannot change. ChangeSkin re-applies skin colors to the children that support it and to the
 * container's border.
 */
using System.Drawing;
using System.Linq;
using DevExpress.Diagram.Core;
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;

namespace Obledex.Diagram.ECAT.NetworkView.UiComponent
{
    internal class DiagramContainer_PortPrompt : DiagramContainer, ISkinChangeable
    {
        private static readonly int HEIGHT = 35;
        private static readonly int WIDTH = 100;
        /// <summary>
        /// Gap in pixels between markers, labels and the container edge.
        /// </summary>
        private static readonly int SPACE_OFFSET = 5;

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

        public DiagramContainer_PortPrompt()
        {
            Initial();
            Init();
            Alignment();
        }

        /// <summary>
        /// Children that implement ISkinChangeable refresh themselves; the border color is set
        /// again because Initial read it from the skin only once.
        /// </summary>
        public void ChangeSkin()
        {
            foreach (var item in Items.OfType<ISkinChangeable>())
            {
                item.ChangeSkin();
            }

            Appearance.BorderColor = AutoColorDefine.FromSkin.ECAT_DEVICE_NAME_COLOR;
        }

        /// <summary>
        /// Positions are derived from the fixed sizes in Init. Markers are 11×15 with a 5px gap, so
        /// the left column sits at Y = 5, 25 and 45, and each label starts at X = 5 + 11 + 5 = 21.
        /// </summary>
        private void Alignment()
        {
            //MII
            _miiShape.X = SPACE_OFFSET;
            _miiShape.Y = SPACE_OFFSET;

            _messageMii.X = _miiShape.X +
                            _miiShape.Width +
                            SPACE_OFFSET;
            _messageMii.Y = _miiShape.Y;

            //EBus
            _eBusShape.X = SPACE_OFFSET;
            _eBusShape.Y = _miiShape.Y +
                           _miiShape.Height +
                           SPACE_OFFSET;

            _messageEBus.X = _eBusShape.X +
                             _eBusShape.Width +
                             SPACE_OFFSET;
            _messageEBus.Y = _miiShape.Y +
                             _miiShape.Height +
                             SPACE_OFFSET;

            //Junction

            _junctionShape.X = SPACE_OFFSET;
            _junctionShape.Y = _eBusShape.Y +
                               _eBusShape.Height +
                               SPACE_OFFSET;

            _messageJunction.X = _junctionShape.X +
                                 _junctionShape.Width +
                                 SPACE_OFFSET;
            _messageJunction.Y = _eBusShape.Y +
                                 _eBusShape.Height +
                                 SPACE_OFFSET;

            //hotConnect
            _hotConnectHeaderShape.X = _messageJunction.X +
                                 _messageJunction.Width +
                                 SPACE_OFFSET + 2;
            _hotConnectHeaderShape.Y = SPACE_OFFSET;

            // The header label sits right next to its 22px marker with no gap: X = 98 + 22 = 120.
            _messagehotConnectHeader.X = _hotConnectHeaderShape.X +
                                 _hotConnectHeaderShape.Width;
            // One pixel above the marker, so the label text lines up with the marker.
            _messagehotConnectHeader.Y = (SPACE_OFFSET - 1);

            _hotConnectMemberShape.X = _hotConnectHeaderShape.X;
            // The member row is two pixels lower than the EBus row (5 + 15 + 5 + 2 = 27), which
            // offsets it slightly from the left column.
            _hotConnectMemberShape.Y = _miiShape.Y +
                                 _miiShape.Height +
                                 SPACE_OFFSET + 2;

            _messagehotConnectMember.X = _messagehotConnectHeader.X + 2;
            _messagehotConnectMember.Y = _hotConnectMemberShape.Y - 1;

            // The container is sized to its content: height 45 + 15 + 5 = 65, and width 120 + 130
            // = 250 with the widths set in Init.
            Height = _junctionShape.Y +
                     _junctionShape.Height +
                     SPACE_OFFSET;
            Width = _messagehotConnectHeader.X +
                    _messagehotConnectHeader.Width;
        }

        /// <summary>
        /// Labels get explicit widths because Alignment uses those widths to place the next column
        /// and to size the container.
        /// </summary>
        private void Init()
        {
            //Message
            _messageMii = new DiagramShape_Label(8, FontStyle.Bold);
            _messageMii.SetText("MII");
            _messageMii.Width = 30;

            _messageEBus = new DiagramShape_Label(8, FontStyle.Bold);
            _messageEBus.SetText("EBus");
            _messageEBus.Width = 40;

            _messageJunction = new DiagramShape_Label(8, FontStyle.Bold);
            _messageJunction.SetText("Inner Link");
            _messageJunction.Width = 70;

            _messagehotConnectHeader = new DiagramShape_Label(8, FontStyle.Bold);
            _messagehotConnectHeader.SetText("HotConnect Header");
            _messagehotConnectHeader.Width = 130;

            _messagehotConnectMember = new DiagramShape_Label(8, FontStyle.Bold);
            _messagehotConnectMember.SetText("HotConnect Member");
            _messagehotConnectMember.Width = 130;

            Items.Add(_messageMii);
            Items.Add(_messageEBus);
            Items.Add(_messageJunction);
            Items.Add(_messagehotConnectHeader);
            Items.Add(_messagehotConnectMember);

            //Shape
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

            // The argument selects the solid style for the header marker and the non-solid style
            // for the member marker, matching the two groups shown by the main module.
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

        /// <summary>
        /// Same locked setup as the other containers, except this one uses the alternating
        /// container shape and a skin-colored border so the legend shows as a framed box.
        /// </summary>
        private void Initial()
        {
            Padding = new System.Windows.Forms.Padding(0);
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
            Appearance.BorderColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.ECAT_DEVICE_NAME_COLOR;
            CanAttachConnectorEndPoint = false;
            CanAttachConnectorBeginPoint = false;
            CanDelete = false;
            ClipItemsToBounds = false;
        }
    }
}
