/*
 * Displays a transparent, locked, unselectable text label whose color follows the skin's
 * device-name color, optionally shortened to fit a pixel width. SetText is the entry point. With
 * the default limit of -1 it shows the text unchanged; otherwise GetCutText trims it, stores the
 * untrimmed text in OrginalText and records in IsTextTooLong whether trimming happened.
 */
using DevExpress.XtraDiagram;
using DevExpress.Utils;
using DevExpress.Diagram.Core;
using System.Drawing;
using SolsaVel.Common.Utility;
using SolsaVel.Common.CustomUI.Appearance;
using System.Windows.Forms;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
    internal sealed class DiagramShape_Label : DiagramShape, ISkinChangeable
    {
        private int _textLengthDisplayWidthLimit = -1;
        internal DiagramShape_Label(float textSize = 5f, FontStyle fontStyle = FontStyle.Regular, int textLengthDisplayWidthLimit = -1)
        {
            _textLengthDisplayWidthLimit = textLengthDisplayWidthLimit;
            Position = new PointFloat(0, 0);

            CanCopy = false;
            CanDelete = false;
            CanEdit = false;
            CanResize = false;
            CanRotate = false;
            CanMove = false;
            CanSelect = false;
            CanAttachConnectorEndPoint = false;
            CanAttachConnectorBeginPoint = false;

            Appearance.Font = new Font("Tahoma", textSize, fontStyle);
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.ForeColor = AutoColorDefine.FromSkin.ECAT_DEVICE_NAME_COLOR;
            SelectionLayer = Obledex.Diagram.Base.NetworkView.UniqueSelectionLayer.NewInstance;
            IsTextTooLong = false;
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.BorderSize = 0;
        }
        public bool IsTextTooLong { get; private set; }
        public string OrginalText { get; private set; }

        public void ChangeSkin()
        {
            Appearance.ForeColor = AutoColorDefine.FromSkin.ECAT_DEVICE_NAME_COLOR;
        }
        /// <summary>
        /// With no limit set, IsTextTooLong keeps whatever value the previous call left, starting
        /// from false.
        /// </summary>
        public void SetText(string text)
        {
            if (_textLengthDisplayWidthLimit == -1)
            {
                OrginalText = text;
                Content = text;
            }
            else
            {
                Content = GetCutText(text);
            }
        }

        /// <summary>
        /// Measures the rendered width with TextRenderer in the label's font and drops one trailing
        /// character per pass until the width is below the limit, adding an ellipsis only if
        /// something was dropped. With a 100-pixel limit, text measuring 130 loses characters until
        /// it measures under 100, then gets the ellipsis. At most 20 characters are removed; the
        /// result after the twentieth removal is not measured again and is returned with the
        /// ellipsis.
        /// </summary>
        private string GetCutText(string text)
        {
            OrginalText = text;
            int i = 20;
            bool isCutText = false;
            for (int guard = 0; guard < i; guard++)
            {
                if (TextRenderer.MeasureText(text, Appearance.Font).Width < _textLengthDisplayWidthLimit)
                {
                    if(!isCutText)
                    {
                        IsTextTooLong = false;
                        return text;
                    }
                    else
                    {
                        IsTextTooLong = true;
                        return text + "…";
                    }
                }
                isCutText = true;
                IsTextTooLong = true;
                text = text.Substring(0, text.Length - 1);
            }
            return text + "…";
        }
    }
}
