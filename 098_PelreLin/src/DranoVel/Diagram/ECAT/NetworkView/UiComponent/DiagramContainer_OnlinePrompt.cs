/*
 * Builds a fixed, non-interactive key box for the online view, with icon-and-label pairs. Three
 * pairs for error, operation and execution are stacked in a left column, and an initialization
 * pair sits in the top row to their right. The constructor must run Initial, Init and Alignment in
 * that order. Alignment reads the sizes of the items Init creates and replaces the placeholder
 * size Initial set. ChangeSkin later refreshes the children and the border after a skin switch.
 */
#region

using PelreLin.DranoVel.UIFramework;
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.Properties;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using PelreLin.DIAStudio.UIFramework;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

#endregion

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
    internal class DiagramContainer_OnlinePrompt : DiagramContainer, ISkinChangeable
    {
        /// <summary>
        /// Each state is a label paired with an icon; Init creates the pairs, Alignment places
        /// them, and all eight are direct children in Items.
        /// </summary>
        private DiagramShape_Label _messageInit;
        private DiagramImage_Icon _initShape;

        private DiagramShape_Label _messageError;
        private DiagramImage_Icon _errorShape;

        private DiagramShape_Label _messageOperation;
        private DiagramImage_Icon _operationShape;

        private DiagramShape_Label _messageExecution;
        private DiagramImage_Icon _executionShape;

        /// <summary>
        /// Starting size only; Alignment overwrites Width and Height with the measured layout.
        /// SPACE_OFFSET is the gap used around and between items.
        /// </summary>
        private static readonly int HEIGHT = 35;
        private static readonly int WIDTH = 50;
        private static readonly int SPACE_OFFSET = 5;

        public DiagramContainer_OnlinePrompt()
        {
            // Order matters: Alignment dereferences the fields Init creates, so calling it before
            // Init would throw a NullReferenceException.
            Initial();
            Init();
            Alignment();
        }

        public void ChangeSkin()
        {
            // Forwards the skin change to each child that implements ISkinChangeable, then
            // re-reads the skin border color that Initial assigned once.
            foreach (ISkinChangeable diagramItem in Items.OfType<ISkinChangeable>())
            {
                diagramItem.ChangeSkin();
            }

            Appearance.BorderColor = AutoColorDefine.FromSkin.ECAT_DEVICE_NAME_COLOR;
        }

        private void Alignment()
        {
            // Icon column width is the widest icon plus one gap, so all left labels start at the
            // same X whichever icon is widest; with a widest icon of 15, iconWidth is 20 and
            // messageXBasePoint is 25.
            float iconWidth = Math.Max(Math.Max(Math.Max(_initShape.Width, _errorShape.Width), _operationShape.Width), _executionShape.Width) + SPACE_OFFSET;
            float messageXBasePoint = iconWidth + SPACE_OFFSET;

            // Left column rows start one gap below the previous icon and each label copies its
            // icon's Y, so row spacing follows icon heights, not text heights.
            _errorShape.X = SPACE_OFFSET;
            _errorShape.Y = SPACE_OFFSET;
            _messageError.X = messageXBasePoint;
            _messageError.Y = _errorShape.Y;

            _operationShape.X = SPACE_OFFSET;
            _operationShape.Y = _errorShape.Y + _errorShape.Height + SPACE_OFFSET;
            _messageOperation.X = messageXBasePoint;
            _messageOperation.Y = _operationShape.Y;

            _executionShape.X = SPACE_OFFSET;
            _executionShape.Y = _operationShape.Y + _operationShape.Height + SPACE_OFFSET;
            _messageExecution.X = messageXBasePoint;
            _messageExecution.Y = _executionShape.Y;

            // Init gave the three left labels one shared width, so the error label's width marks
            // the right edge of the whole left column; the right column starts one gap past it.
            messageXBasePoint = messageXBasePoint + _messageError.Width + SPACE_OFFSET;

            // The init pair sits in the top row, its label offset from its icon by the same
            // iconWidth used for the left column.
            _initShape.X = messageXBasePoint;
            _initShape.Y = SPACE_OFFSET;
            _messageInit.X = messageXBasePoint + iconWidth;
            _messageInit.Y = _initShape.Y;

            // Height ends one gap below the execution icon; Width ends exactly at the init label's
            // right edge, with no trailing gap.
            Height = _executionShape.Y + _executionShape.Height + SPACE_OFFSET;
            Width = _messageInit.X + _messageInit.Width;
        }

        private void Init()
        {
            // error
            _messageError = new DiagramShape_Label(8f, FontStyle.Bold);
            _messageError.SetText(UIFrameworkManager.LanguageManager.GetString("BOP_Error"));
            _messageError.Appearance.TextOptions.HAlignment = HorzAlignment.Near;

            // operation
            _messageOperation = new DiagramShape_Label(8f, FontStyle.Bold);
            _messageOperation.SetText(UIFrameworkManager.LanguageManager.GetString("COM_ECAT_ONLINE_OPERATIONAL"));
            _messageOperation.Appearance.TextOptions.HAlignment = HorzAlignment.Near;

            // execution
            _messageExecution = new DiagramShape_Label(8f, FontStyle.Bold);
            _messageExecution.SetText(UIFrameworkManager.LanguageManager.GetString("COM_ECAT_ONLINE_BOOTSTRAP"));
            _messageExecution.Appearance.TextOptions.HAlignment = HorzAlignment.Near;

            // init
            _messageInit = new DiagramShape_Label(8f, FontStyle.Bold);
            _messageInit.SetText(UIFrameworkManager.LanguageManager.GetString("COM_ECAT_ONLINE_MASTER_INITIALIZATION"));
            _messageInit.Appearance.TextOptions.HAlignment = HorzAlignment.Near;

            // Each text is measured with its own label's font, and the three left labels all take
            // the widest result, which Alignment relies on when it reads _messageError.Width.
            Size sizeMessageError = TextRenderer.MeasureText(_messageError.OrginalText, _messageError.Appearance.Font);
            Size sizeMessageOperation = TextRenderer.MeasureText(_messageOperation.OrginalText, _messageOperation.Appearance.Font);
            Size sizeMessageExecution = TextRenderer.MeasureText(_messageExecution.OrginalText, _messageExecution.Appearance.Font);
            int maxWidth = Math.Max(Math.Max(sizeMessageError.Width, sizeMessageOperation.Width), sizeMessageExecution.Width);

            _messageExecution.Width = maxWidth;
            _messageError.Width = maxWidth;
            _messageOperation.Width = maxWidth;

            // The init label is measured alone because it occupies its own column.
            Size sizeMessageInit = TextRenderer.MeasureText(_messageInit.OrginalText, _messageInit.Appearance.Font);
            _messageInit.Width = sizeMessageInit.Width;

            // Positions come only from the X and Y set later in Alignment, not from the order
            // items are added.
            Items.Add(_messageError);
            Items.Add(_messageOperation);
            Items.Add(_messageExecution);
            Items.Add(_messageInit);

            // icon
            _errorShape = new DiagramImage_Icon(Resources.iconSetRedToBlack4_16x16, 15f);
            _operationShape = new DiagramImage_Icon(Resources.iconSetSigns3_16x16, 15f);
            _executionShape = new DiagramImage_Icon(Resources.Quarters5_5_16x16, 15f);
            _initShape = new DiagramImage_Icon(Resources.RefreshAllPivotTable_32x32, 15f);

            Items.Add(_errorShape);
            Items.Add(_operationShape);
            Items.Add(_executionShape);
            Items.Add(_initShape);
        }

        private void Initial()
        {
            // Locks the container: it cannot be resized, moved, selected, edited, deleted,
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
            // With clipping off, a child that extends past the container's bounds is still drawn.
            ClipItemsToBounds = false;
        }
    }
}
