/*
 * Builds one non-interactive warning row, a warning icon followed by a bold 16pt text label, and
 * sizes the container to fit the measured text. The constructor stores the message, locks the
 * container, creates and adds both shapes, and then aligns them, in that order. Alignment needs
 * the label's content and font, which exist only after Init. Message stays readable after
 * construction, so a parent list can find a row by its text.
 */
using System.Linq;
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;

namespace Obledex.Diagram.ECAT.NetworkView.UiComponent
{
    internal class DiagramContainer_WarningMessage : DiagramContainer, ISkinChangeable
    {
        private static readonly int HEIGHT = 25;
        private static readonly int WIDTH = 100;

        private DiagramShape_Label _messageShape;
        private DiagramShape_Warning _warringIcon;

        public DiagramContainer_WarningMessage(string message)
        {
            Message = message;

            Initial();
            Init();
            Alignment();
        }

        /// <summary>
        /// Set once in the constructor; a parent scope compares this text to avoid showing the same
        /// warning twice and to find a row to remove.
        /// </summary>
        public string Message { get; private set; }

        public void ChangeSkin()
        {
            foreach (var item in Items.OfType<ISkinChangeable>())
            {
                item.ChangeSkin();
            }
        }

        /// <summary>
        /// The label starts at the icon's right edge. Its width is the measured text plus 20px of
        /// slack, so the container ends exactly where the label ends.
        /// </summary>
        private void Alignment()
        {
            _messageShape.X = _warringIcon.X + _warringIcon.Width;
            _messageShape.Width = System.Windows.Forms.TextRenderer.MeasureText(_messageShape.Content,
                _messageShape.Appearance.Font).Width + 20;
            _messageShape.Height = 25;

            Width = _messageShape.X + _messageShape.Width;

            // Takes the taller of the label (25px) and the icon, so neither is clipped vertically.
            Height = _messageShape.Height > _warringIcon.Height ? _messageShape.Height : _warringIcon.Height;
        }

        private void Init()
        {
            // Near horizontal alignment keeps the text left-aligned against the icon when the
            // label is wider than the text.
            _messageShape = new DiagramShape_Label(16, System.Drawing.FontStyle.Bold)
                            {
                                Appearance = { TextOptions = { HAlignment = DevExpress.Utils.HorzAlignment.Near } },
                                Height = 25
                            };
            _messageShape.SetText(Message);

            _warringIcon = new DiagramShape_Warning();

            Items.Add(_messageShape);
            Items.Add(_warringIcon);
        }

        private void Initial()
        {
            Padding = new System.Windows.Forms.Padding(0);
            Width = WIDTH;
            Height = HEIGHT;
            CanResize = false;
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            CanAddItems = false;
            CanEdit = false;
            CanMove = false;
            CanSelect = false;
            ItemsCanSelect = false;
            ItemsCanMove = false;
            Appearance.BorderSize = 0;
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            CanAttachConnectorEndPoint = false;
            CanAttachConnectorBeginPoint = false;
            CanDelete = false;
            ClipItemsToBounds = false;
        }
    }
}
